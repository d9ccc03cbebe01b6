using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices.Sync;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Quavero.Mobile.Repositories
{
    public class MembershipRepository : BaseRepository<Membership>, IMembershipRepository
    {
        public MembershipRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) 
            : base(mobileClient, insightsService, dialogsService)
        { }

        public async Task CacheMemberships(string userId)
        {
            if (!OfflineMode)
            {
                try
                {
                    // For user "42" this gives "Memberships-42", a per-user pull state like
                    // transactions.
                    var queryName = $"{nameof(Membership) + "s"}-{userId}";
                    var query = LocalTable.CreateQuery().Where(x => x.UserId == userId);
                    await PullAsync(queryName, query, default(CancellationToken), new PullOptions());
                }
                catch (Exception ex)
                {
                    InsightsService.ReportException(ex);
                }
            }
        }

        public async Task<List<Membership>> GetQuaveroAdminMemberships()
        {
            return (await GetAll(x => x.Type == Membership.ClubAdmin)).ToList();
        }

        public async Task<Membership> GetPremiumMemberships(string userId)
        {
            // A user-specific membership wins over a global one (null UserId), because null sorts
            // last in descending order. For example, {null, "u1"} gives "u1".
            return (await GetAll(x => x.Type == Membership.Premium &&
                (x.UserId == userId || x.UserId == null))).ToList().OrderByDescending(x => x.UserId).FirstOrDefault();
        }

        public async Task<Membership> GetTableBlockMemberships()
        {
            // Only the first TableBlock membership is returned, or null if there is none.
            return (await GetAll(x => x.Type == Membership.TableBlock)).FirstOrDefault();
        }
    }
}
