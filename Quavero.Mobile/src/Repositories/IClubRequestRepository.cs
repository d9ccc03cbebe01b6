using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IClubRequestRepository : IRepository<ClubRequest>
    {
        Task<IEnumerable<ClubRequest>> GetGroupClubRequests(string groupId, bool pullRemoteData);

        /// <summary>
        /// Takes the whole group as well as the requests to store for it.
        /// </summary>
        Task SaveLocalGroupClubRequests(Group group, IEnumerable<ClubRequest> clubRequests);
    }
}
