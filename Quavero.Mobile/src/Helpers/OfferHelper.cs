using System;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using System.Linq;
using System.Threading.Tasks;

namespace Quavero.Mobile.Helpers
{
    public static class OfferHelper
    {
		/// <summary>
		/// Asks for confirmation, then unaccepts the offer. Returns true only when the user
		/// confirms and both group and offer are present. Any exception is reported and gives
		/// false.
		/// </summary>
		public async static Task<bool> SkipOffer(IDialogsService dialogsService, IInsightsService insightsService,
									  IOfferRepository offerRepository, IGroupRepository groupRepository, Offer offer, Group group)
		{
            try
			{
				// Without a group, the too-late check is skipped but the question is still asked.
				if (group != null && !group.CanAcceptOffers)
				{
					await dialogsService.AlertAsync(QuaveroRes.TooLateToSkipOffer);
					return false;
				}

				var userWantsToSkip = await dialogsService.QuestionAsync(QuaveroRes.AreYouSureYouWantToSkipOffer, string.Empty,
					QuaveroRes.Yes, QuaveroRes.No);

				if (userWantsToSkip && group != null && offer != null)
				{
					await offerRepository.UnacceptGroupOffer(group, offer);
					// The group is reset locally only if the offer no longer reports itself
					// accepted after the repository call.
					if (!offer.IsAccepted)
					{
						group.GroupStatus = GroupStatus.Pending;
						group.ClubListing = null;
						group.AnonymousPhoneNumber = null;

						if (group.Offers != null)
						{
							var groupOffer = group.Offers.FirstOrDefault(a => a.Id == offer.Id);
						    if (groupOffer != null)
							{
								groupOffer.IsAccepted = false;

								// The cache is updated only when the offer is found in
								// group.Offers.
								await groupRepository.UpsertToCache(group);
							}

							insightsService.TrackEvent("Guest Offer Unaccepted");
						}
					}

					return true;
				}
			}
			catch (Exception ex)
			{
				insightsService.ReportException(ex);
			}

			return false;
		}
    }
}
