using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface IFriendshipRepository : IRepository<Friendship>
    {
        /// <summary>
        /// cacheUserProfiles defaults to true, so loading also caches user profiles unless false is
        /// passed.
        /// </summary>
        Task<IEnumerable<Friendship>> LoadFriendship(string userId, bool pullRemoteData, bool cacheUserProfiles = true);

        /// <summary>
        /// Defaults to no remote pull, so only cached friendships are checked.
        /// </summary>
        Task<bool> AreUsersFriends(string userId_1, string userId_2, bool pullRemoteData = false);

        Task<Friendship> GetFriendshipBetweenUsers(string userId_1, string userId_2, bool pullRemoteData = false);
    }
}
