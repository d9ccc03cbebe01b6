using System.Collections.Generic;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
	public class GroupInvitationRepository : BaseRepository<GroupInvitation>, IGroupInvitationRepository
	{
		public GroupInvitationRepository (IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService):base(mobileClient, insightsService, dialogsService)
		{
		}

	    public async Task<IEnumerable<GroupInvitation>> LoadInvitationsForGroupAsync(string groupId, bool pullRemoteData)
	    {
	        // Only the GetAll path pulls from the backend. Otherwise the local table is read
	        // directly.
	        if (pullRemoteData)
	        {
	            return await GetAll(invitation => invitation.GroupId == groupId, pullRemoteData);
	        }

	        return await LocalTable.CreateQuery().Where(invitation => invitation.GroupId == groupId).ToCollectionAsync();
	    }

	    public async Task<GroupInvitation> LoadInvitationForUser(string userId, string groupId, bool pullRemoteData)
        {
            var invitation = await GetAll(gr => gr.ToId == userId && gr.GroupId == groupId, pullRemoteData);
			// Only the first invitation is returned if several match, and null if none does.
			return invitation.FirstOrDefault();
		}
	}
}
