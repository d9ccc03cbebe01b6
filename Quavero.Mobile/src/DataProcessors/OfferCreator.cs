using System;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.DataProcessors
{
    /// <summary>
    /// Creates the offers guests make to each other. A "join my VIP table" offer goes from the
    /// organiser of a group whose table booking was accepted to another group of the same night,
    /// at the table's club. It is saved locally and added to the invited group; the caller pushes
    /// it.
    /// </summary>
    public class OfferCreator : IOfferCreator
    {
        private readonly IOfferRepository _offerRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IDialogsService _dialogsService;

        public OfferCreator(IOfferRepository offerRepository, IGroupRepository groupRepository, IDialogsService dialogsService)
        {
            _offerRepository = offerRepository;
            _groupRepository = groupRepository;
            _dialogsService = dialogsService;
        }

        public async Task<bool> CreateJoinTableOffer(Group hostGroup, Group invitedGroup)
        {
            var tableOffer = hostGroup.AcceptedOffer;
            if (tableOffer == null || !tableOffer.IsTableBooking)
            {
                await _dialogsService.AlertAsync(QuaveroRes.OnlyInviteIfAcceptedOffer);
                return false;
            }

            if (invitedGroup.Offers.Any(x => !x.Deleted && x.IsJoinVIPTableBooking && x.PromoterId == hostGroup.AdminId))
            {
                await _dialogsService.AlertAsync(QuaveroRes.AlreadyInvitedGroup);
                return false;
            }

            var offer = new Offer
            {
                Id = Guid.NewGuid().ToString("N"),
                GroupId = invitedGroup.Id,
                PromoterId = hostGroup.AdminId,
                Promoter = hostGroup.Admin,
                ClubId = tableOffer.ClubId,
                Club = tableOffer.Club,
                EventId = tableOffer.EventId,
                OfferType = OfferTypes.TableBooking,
                IsTableBooking = true,
                IsJoinVIPTableBooking = true
            };

            await _offerRepository.InsertAsync(offer, false);

            invitedGroup.Offers.Add(offer);
            await _groupRepository.UpsertToCache(invitedGroup);

            return true;
        }
    }
}
