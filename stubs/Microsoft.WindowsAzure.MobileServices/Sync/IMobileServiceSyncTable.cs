// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncTable and IMobileServiceSyncTable<T>
// (Azure Mobile Apps client): a table in the local store whose changes are queued for push.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceSyncTable
    {
    }

    public interface IMobileServiceSyncTable<T> : IMobileServiceSyncTable
    {
        IMobileServiceTableQuery<T> CreateQuery();

        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);

        Task<T> LookupAsync(string id);

        Task InsertAsync(T instance);

        Task UpdateAsync(T instance);

        Task DeleteAsync(T instance);

        Task<IEnumerable<T>> ReadAsync();

        Task<IEnumerable<U>> ReadAsync<U>(IMobileServiceTableQuery<U> query);

        Task<List<T>> ToListAsync();

        Task PurgeAsync<U>(string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken);
    }
}
