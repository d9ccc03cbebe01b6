using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface IMembershipRepository : IRepository<Membership>
    {
        Task CacheMemberships(string userId);

        Task<List<Membership>> GetQuaveroAdminMemberships();

        /// <summary>
        /// Returns a single membership, unlike the admin lookup above, which returns a list.
        /// </summary>
        Task<Membership> GetTableBlockMemberships();

        Task<Membership> GetPremiumMemberships(string userId);
    }
}
