// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceSyncTableExtensions (Azure Mobile Apps client):
// the pull and purge forms the app calls.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace Microsoft.WindowsAzure.MobileServices
{
    public static class MobileServiceSyncTableExtensions
    {
        public static Task PullAsync<T, U>(this IMobileServiceSyncTable<T> table, string queryId, IMobileServiceTableQuery<U> query)
        {
            return PullAsync(table, queryId, query, CancellationToken.None, null);
        }

        public static Task PullAsync<T, U>(this IMobileServiceSyncTable<T> table, string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken, PullOptions pullOptions)
        {
            // Only this stub's own table class works here; any other implementation throws
            // InvalidCastException, unlike the library's extension.
            var syncTable = (MobileServiceSyncTable)table;
            return syncTable.Context.PullAsync(syncTable.TableName, queryId, (MobileServiceTableQuery<U>)query, pullOptions, cancellationToken);
        }

        public static Task PurgeAsync<T, U>(this IMobileServiceSyncTable<T> table, IMobileServiceTableQuery<U> query)
        {
            return table.PurgeAsync(null, query, CancellationToken.None);
        }

        public static Task PurgeAsync(this IMobileServiceSyncTable table, bool force)
        {
            var syncTable = (MobileServiceSyncTable)table;
            return syncTable.Context.PurgeAsync<object>(syncTable.TableName, null, null, force);
        }
    }
}
