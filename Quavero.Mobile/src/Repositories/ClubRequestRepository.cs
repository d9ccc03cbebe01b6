using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System.Linq;

namespace Quavero.Mobile.Repositories
{
    public class ClubRequestRepository : BaseRepository<ClubRequest>, IClubRequestRepository
    {
        public ClubRequestRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService)
            : base (mobileClient, insightsService, dialogsService)
        {}

        public async Task<IEnumerable<ClubRequest>> GetGroupClubRequests(string groupId, bool pullRemoteData)
        {
            Expression<System.Func<ClubRequest, bool>> whereClause = cr => cr.GroupId == groupId;

            return await this.GetAll(whereClause, pullRemoteData);
        }

        public async Task SaveLocalGroupClubRequests(Group group, IEnumerable<Quavero.DTO.Responses.ClubRequest> clubRequests)
        {
            IEnumerable<Quavero.DTO.Responses.ClubRequest> currentRequests = new List<Quavero.DTO.Responses.ClubRequest>();
            // A group without an Id has no stored requests, so nothing is deleted for it.
            if (group.Id != null)
                currentRequests = await GetGroupClubRequests(group.Id, pullRemoteData: false);

            // Stored requests missing from the incoming list are deleted, and ones already marked
            // deleted are skipped.
            var deletedRequests = currentRequests
                .Where(x => !x.Deleted && clubRequests.All(y => y.Id != x.Id))
                .ToList();

        foreach (var request in clubRequests)
        {
                // Only requests without an Id are inserted, and existing ones are not updated.
                if (request.Id == null)
                {
                    request.SortOrder = 0;
                    // This is written locally only. It reaches the backend only when a later push
                    // runs.
                    await this.InsertAsync(request, pushToRemote: false);
                }
        }

        foreach (var request in deletedRequests)
            await DeleteAsync(request, pushToRemote: false);
        }
    }
}
