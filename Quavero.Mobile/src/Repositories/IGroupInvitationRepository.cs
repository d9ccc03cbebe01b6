using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IGroupInvitationRepository : IRepository<GroupInvitation>
    {
        Task<IEnumerable<GroupInvitation>> LoadInvitationsForGroupAsync(string groupId, bool pullRemoteData);

        /// <summary>
        /// Returns one invitation for the user and group pair, not a list.
        /// </summary>
        Task<GroupInvitation> LoadInvitationForUser(string userId, string groupId, bool pullRemoteData);
    }
}
