using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class TransactionRepository : BaseRepository<Transaction>, ITransactionRepository
    {
        public TransactionRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }
       
        public async Task CacheTransactions(string userId)
        {
            if (!OfflineMode)
            {
                try
                {
                    // For user "42" this gives "Transactions-42", so each user keeps its own
                    // incremental-pull state.
                    var queryName = $"{nameof(Transaction) + "s"}-{userId}";
                    var query = LocalTable.CreateQuery().Where(x => x.UserId == userId );
                    await PullAsync(queryName, query, default(CancellationToken), new PullOptions());
                }
                catch (Exception ex)
                {
                    InsightsService.ReportException(ex);
                }
            }
        }

        public async Task<List<Transaction>> GetUserOpenFees()
        {
            // With no app or no logged-in user, an empty list is returned and no query runs.
            var userId = (Application.Current as IApp)?.CurrentUser?.Id;
            if (userId != null)
            {
                // Open fees are Fee or Debit rows still Unpaid, read locally as of the last
                // CacheTransactions.
                return (await GetAll(x => x.UserId == userId &&
                                        (x.TransactionType == TransactionType.Fee || x.TransactionType == TransactionType.Debit) &&
                                        x.Status == TransactionStatus.Unpaid))
                                        .ToList();
            }
            else
            {
                return new List<Transaction>();
            }
        }
    }
}
