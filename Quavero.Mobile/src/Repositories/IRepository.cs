using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Quavero.DTO.Responses;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// http://azure.microsoft.com/en-us/documentation/articles/app-service-mobile-xamarin-forms-get-started-offline-data/
    /// </summary>
    public interface IRepository<T> where T : class, IDTO
    {
        /// <summary>
        /// Overload without pullRemote; the two-argument form makes the choice explicit.
        /// </summary>
        Task<T> Get(string id);

        Task<T> Get(string id, bool pullRemote);

        Task<IEnumerable<T>> GetAll(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// latestFirst and queryParameters are optional; latestFirst reverses the order of results.
        /// </summary>
        Task<IEnumerable<T>> GetAll(Expression<Func<T, bool>> predicate, bool pullRemote, bool latestFirst = false, IDictionary<string, string> queryParameters = null);

        Task InsertAsync(T instance, bool pushToRemote = true);

        Task UpdateAsync(T instance, bool pushToRemote = true);

        Task DeleteAsync(T instace, bool pushToRemote = true);

        /// <summary>
        /// Get a count of all the record that maches a given criteria
        /// </summary>
        /// <param name="predicate">Criteria to look up </param>
        /// <returns></returns>
        Task<long> Count(Expression<Func<T, bool>> predicate = null);

        /// <summary>
        /// params lets one entity or many be passed in a single call.
        /// </summary>
        Task UpsertToCache(params T[] entities);

        Task PushAsync();

        /// <summary>
        /// Get remote items only (we're not pushing any local changes to the server)
        /// so make sure if at the end of the method call we're calling LoadLocalItemsOnlyAsync()
        /// to get all the local items
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        Task<MobileServiceCollection<T>> GetRemoteItemsOnlyAsync(Expression<Func<T, bool>> predicate, bool latestFirst = false);

        IMobileServiceTableQuery<T> GetLocalTableQuery();

        IMobileServiceTableQuery<T> GetRemoteTableQuery();

        Task PurgeAsync(string queryName);

        Task PurgeAsync(IMobileServiceTableQuery<T> query);

        /// <summary>
        /// PullOptions is the Azure Mobile Apps type that sets the maximum page size of each pull.
        /// </summary>
        Task PullAsync(string queryId, IMobileServiceTableQuery<T> query, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken), PullOptions pullOptions = null);

        /// <summary>
        /// pageSize sets how many items each page of the collection loads.
        /// </summary>
        Task<MobileServiceCollection<T, T>> GetMobileServiceCollection(IMobileServiceTableQuery<T> query, int pageSize);
    }
}
