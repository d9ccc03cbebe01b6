using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IUserProfileRepository : IRepository<UserProfile>
    {
        /// <summary>
        /// Looks up by phone number, not by profile id.
        /// </summary>
        Task<UserProfile> GetUserProfileByPhoneNumber(string phoneNumber, bool pullRemoteData);
    }
}
