using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface IOfferRepository : IRepository<Offer>
    {
        Task<IEnumerable<Offer>> GetGroupOffers(string groupId, bool pullRemoteData);

        /// <summary>
        /// Accept and unaccept both take the group with the offer; passing pushToRemote false keeps
        /// the change local.
        /// </summary>
        Task AcceptGroupOffer(Group group, Offer offerToAccept, bool pushToRemote = true);

        Task UnacceptGroupOffer(Group group, Offer offerToUnaccept, bool pushToRemote = true);

        Task<IEnumerable<Offer>> GetAllFutureOffer(string promoterId, bool pullRemoteData);

        Task<IEnumerable<Offer>> GetPromoterGroupOffers(string promoterId, string groupId, bool pullRemoteData);

        /// <summary>
        /// Has no pull flag, unlike the other offer loaders.
        /// </summary>
        Task<Offer> GetAcceptedOffer(string promoterId, string groupId);
    }
}
