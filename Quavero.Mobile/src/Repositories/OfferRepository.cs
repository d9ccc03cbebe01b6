using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class OfferRepository : BaseRepository<Offer>, IOfferRepository
    {
        public OfferRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }

        public async Task<IEnumerable<Offer>> GetPromoterGroupOffers(string promoterId,string groupId, bool pullRemoteData)
        {
            // Unlike GetAcceptedOffer, this does not filter out deleted offers, so callers see
            // soft-deleted rows too.
            Expression<Func<Offer, bool>> predicate = cl => cl.GroupId == groupId && cl.PromoterId == promoterId;
            return await GetAll(predicate, pullRemoteData);
        }

        public async Task<Offer> GetAcceptedOffer(string promoterId, string groupId)
        {
            Expression<Func<Offer, bool>> predicate = x => x.GroupId == groupId && x.PromoterId == promoterId && x.IsAccepted && !x.Deleted;
            return (await GetAll(predicate)).FirstOrDefault();
        }

        public async Task<IEnumerable<Offer>> GetAllFutureOffer(string promoterId, bool pullRemoteData)
        {
            Expression<Func<Offer, bool>> predicate = cl => cl.PromoterId == promoterId && !cl.Deleted;
            // Only the promoter filter runs in the predicate; the restriction to future groups
            // relies on the backend reading the getFutureGroups query parameter.
            return await GetAll(predicate, pullRemoteData, false, 
                new Dictionary<string, string> { { "getFutureGroups", Boolean.TrueString } });
        }

        public async Task<IEnumerable<Offer>> GetGroupOffers(string groupId, bool pullRemoteData)
        {
            Expression<Func<Offer, bool>> predicate = cl => cl.GroupId == groupId;
            return await GetAll(predicate, pullRemoteData);
        }

        public async Task AcceptGroupOffer(Group group, Offer offerToAccept, bool pushToRemote = true)
        {
            if (offerToAccept == null)
            {
                return;
            }
            // Reads local rows only (no pull), so the one-accepted-offer rule holds only against
            // what the local store currently has.
            var offers = await GetGroupOffers(group.Id,false);
            // if (any of the offers are accepted)
            if (offers?.Any(x=>!x.Deleted && x.IsAccepted) == true)
            {
                // unable to accept this offer.
                return;
            }

            // else
            offerToAccept.IsAccepted = true;
            // Reached only when no non-deleted offer in the group is accepted. Otherwise the
            // method returns without any change or signal to the caller.
            await UpdateAsync(offerToAccept, pushToRemote);
        }

        public async Task UnacceptGroupOffer(Group group, Offer offerToUnaccept, bool pushToRemote = true)
        {
            if (offerToUnaccept == null)
            {
                return;
            }
            offerToUnaccept.IsAccepted = false;
            await UpdateAsync(offerToUnaccept, pushToRemote);
        }

        /// <summary>
        /// A failed local update is reported, not thrown, and a requested online push still runs,
        /// sending whatever is already queued.
        /// </summary>
        public override async Task UpdateAsync(Offer entity, bool pushToRemote = true)
        {
            try
            {
                await LocalTable.UpdateAsync(entity);
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
            if (pushToRemote && !OfflineMode)
            {
                await PushAsync();
            }
        }
    }
}
