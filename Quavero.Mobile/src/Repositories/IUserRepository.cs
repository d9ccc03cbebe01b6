using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// GetLoggedInUser takes the OS and app version, plus an optional open URL, and never returns
    /// without a user, anonymous if needed.
    /// </summary>
    public interface IUserRepository : IRepository<User>
    {
        /// <summary>
        /// Get the User record which is linked to a given profile id
        /// </summary>
        /// <param name="userProfileId"></param>
        /// <returns></returns>
        Task<User> LoadUserByProfile(string userProfileId, bool pullRemoteData);

        /// <summary>
        /// Gets the logged-in user from the server if any. Else creates an anonymous user.
        /// </summary>
        /// <returns>Logged-in user or an anonymous user</returns>
        Task<User> GetLoggedInUser(OS os, string appVersion, string openUrl = null);
    }
}
