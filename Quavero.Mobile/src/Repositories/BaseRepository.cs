using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Xamarin.Forms;
using Quavero.Enum;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// Generic repository that reads from the local sync table and contacts the remote table only
    /// when AllowRemote is true. Most failures are reported to the insights service rather than
    /// thrown.
    /// </summary>
    public class BaseRepository<T> : IRepository<T> where T : class, DTO.Responses.IDTO
    {
        private const string OperationCanceledReasonPhrase = "The operation was canceled.";
        private const string TaskCanceledReasonPhrase = "A task was canceled.";
        protected readonly CancellationTokenSource CancellationTokenSource;
        protected readonly IMobileServiceSyncTable<T> LocalTable;
        protected IMobileServiceTable<T> RemoteTable;
        protected readonly IQuaveroMobileServiceClient MobileClient;
        protected readonly IInsightsService InsightsService;
        protected readonly IDialogsService DialogsService;

        public BaseRepository(
            IQuaveroMobileServiceClient mobileClient,
            IInsightsService insightsService,
            IDialogsService dialogsService)
        {
            MobileClient = mobileClient;
            InsightsService = insightsService;
            DialogsService = dialogsService;

            LocalTable = mobileClient.GetSyncTable<T>();
            RemoteTable = mobileClient.GetTable<T>();

            // The logout handler is attached only when the running application implements IApp.
            // Otherwise logout never cancels the token source.
            if (Xamarin.Forms.Application.Current as IApp != null) {
                ((IApp)Xamarin.Forms.Application.Current).LoggedOut += BaseRepository_LoggedOut;
            }

            CancellationTokenSource = new CancellationTokenSource();

            IsLocalOnly = false;
        }

        /// <summary>
        /// The same page size limits the first remote page, the local collection page and the
        /// default MaxPageSize for PullAsync. Subclasses can override it.
        /// </summary>
        protected virtual int PageSize => 25;

        /// <summary>
        ///     Looks if there's a network connection and returns that state.
        /// </summary>
        /// <value>Returns True if not connected, False if connected.</value>
        public bool OfflineMode => (!CrossConnectivity.Current.IsConnected);

        /// <summary>
        /// True only when the device is connected and IsLocalOnly is false. Every remote call and
        /// push checks this first.
        /// </summary>
        public bool AllowRemote => !OfflineMode && !IsLocalOnly;

        /// <summary>
        /// When true, the remote server will not be contacted. This is a shortcut to preventing the remote call even when connected.
        /// </summary>
        public bool IsLocalOnly { get; set; }

        /// <summary>
        ///     Lookup an entity.
        /// </summary>
        /// <param name="id">The id to perform a lookup on.</param>
        /// <returns>The entity if it exists.</returns>
        public virtual async Task<T> Get(string id)
        {
            // The local copy is tried first. The remote server is asked only when nothing is
            // cached locally and IsLocalOnly is false.
            var localOnly = await Get(id, false);

            if (localOnly != null || IsLocalOnly)
                return localOnly;
            else
                return await Get(id, true);
        }

        /// <summary>
        ///     Lookup an entity.
        /// </summary>
        /// <param name="id">The id to perform a lookup on.</param>
        /// <param name="pullRemote">If true then the entity will always be remotely fetched.</param>
        /// <returns>The entity if it exists.</returns>
        public virtual async Task<T> Get(string id, bool pullRemote)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            if (pullRemote && AllowRemote)
            {
                T remoteEntity = null;

                try
                {
                    await InitializeSyncContextIfNeeded();
                    remoteEntity = await RemoteTable.LookupAsync(id);

                    var localEntity = await LocalTable.LookupAsync(id);

                    // Ties go to the remote copy. A local copy with a later UpdatedAt, such as
                    // 10:05 against a remote 10:00, is returned instead and nothing is cached.
                    // UpsertToCache and UpdateAsync restamp UpdatedAt with the device clock, so a
                    // cached copy compares as newer than any remote copy stamped earlier.
                    if (localEntity == null || remoteEntity.UpdatedAt >= localEntity.UpdatedAt)
                    {
                        await UpsertToCache(remoteEntity);
                    }
                    else
                        return localEntity;
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                }

                // If the lookup succeeded but caching failed, the remote entity is still returned
                // uncached. If the lookup itself failed, this is null.
                return remoteEntity;
            }
            else
            {
                T localEntity = null;

                try
                {
                    localEntity = await LocalTable.LookupAsync(id);
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                }

                return localEntity;
            }
        }

        /// <summary>
        ///     Lookup entities matching the supplied expression.
        /// </summary>
        /// <param name="predicate">An expression to filter on.</param>
        /// <returns>A collection of matching entities.</returns>
        public virtual async Task<IEnumerable<T>> GetAll(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
        {
            var localOnly = await GetAll(predicate, false);

            // The remote server is queried only when the local result is empty. Any cached match,
            // even a single stale row, suppresses the remote fetch.
            if (localOnly == null || !localOnly.Any())
                return await GetAll(predicate, true);
            else
                return localOnly;
        }

        /// <summary>
        ///     Lookup entities matching the supplied expression.
        /// </summary>
        /// <param name="predicate">An expression to filter on.</param>
        /// <param name="pullRemote">
        ///     If true then the entities will always be remotely fetched. This is overrided to false if
        ///     the device is offline.
        /// </param>
        /// <param name="latestFirst">If true the results will be returned newest first</param>
        /// <param name="queryParameters">Optional parameters to pass on with the query</param>
        /// <returns>A collection of matching entities.</returns>
        public virtual async Task<IEnumerable<T>> GetAll(Expression<Func<T, bool>> predicate, bool pullRemote,
            bool latestFirst = false, IDictionary<string, string> queryParameters = null)
        {
            if (pullRemote && AllowRemote)
            {
                // A null predicate means no filter.
                var query = predicate == null ? RemoteTable.CreateQuery() : RemoteTable.CreateQuery().Where(predicate);

                if (latestFirst)
                {
                    // Builds x => x.CreatedAt against the IDTO property getter, so results are
                    // ordered newest first for any T.
                    var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
                    var expression =
                        System.Linq.Expressions.Expression.Lambda<Func<T, DateTimeOffset?>>(
                            System.Linq.Expressions.Expression.Property(parameter, typeof(DTO.Responses.IDTO).GetProperty(nameof(DTO.Responses.IDTO.CreatedAt)).GetMethod),
                            parameter);

                    query = query.OrderByDescending(expression);
                }

                // These are sent as extra query string parameters on the remote request only. The
                // local branch ignores them.
                if (queryParameters != null)
                    query = query.WithParameters(queryParameters);

                MobileServiceCollection<T, T> temp = null;

                try
                {
                    // Only the first page of PageSize items is loaded and cached, for example 25
                    // rows even when more match.
                    temp = await query.ToCollectionAsync(PageSize);
                    await UpsertToCache(temp.ToArray());
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                    // If the fetch failed, an empty list is returned. If only the cache write
                    // failed, the fetched items are still returned.
                    if (temp == null)
                        return new List<T>();
                }

                return temp;
            }
            else
            {
                var query = predicate == null ? LocalTable.CreateQuery() : LocalTable.CreateQuery().Where(predicate);

                if (latestFirst)
                {
                    var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
                    var expression =
                        System.Linq.Expressions.Expression.Lambda<Func<T, DateTimeOffset?>>(
                            System.Linq.Expressions.Expression.Property(parameter, typeof(DTO.Responses.IDTO).GetProperty(nameof(DTO.Responses.IDTO.CreatedAt)).GetMethod),
                            parameter);

                    query = query.OrderByDescending(expression);
                }

                return await GetMobileServiceCollection(query, PageSize);
            }
        }

        #region Local offline Sqlite data cache methods

        public virtual async Task<MobileServiceCollection<T, T>> GetMobileServiceCollection(
            IMobileServiceTableQuery<T> query, int pageSize)
        {
            var sw = Stopwatch.StartNew();
            MobileServiceCollection<T, T> mobileServiceCollection = null;
            try
            {
                await InitializeSyncContextIfNeeded();
                mobileServiceCollection = await query.ToCollectionAsync(pageSize);
            }
            catch (Exception exc)
            {
                ReportException(exc);
                // On failure the caller gets an empty, unloaded collection over the same query
                // instead of null.
                if (mobileServiceCollection == null)
                    return new MobileServiceCollection<T, T>(query, pageSize);
            }
            finally
            {
                sw.Stop();
            }
            return mobileServiceCollection;
        }

        /// <summary>
        ///     Inserts an entity into the cache and remote database.
        /// </summary>
        /// <param name="entity">The entity to insert.</param>
        /// <param name="pushToRemote">
        ///     If true then the cache will be pushed sending this update to the remote server. This is not just for /this/ entity,
        ///     but for all changes that are in the cache.
        /// </param>
        public virtual async Task InsertAsync(T entity, bool pushToRemote = true)
        {
            if (entity.Id == null)
            {
                // Only a null Id is replaced, with a 32-digit hex GUID without hyphens. An empty
                // string is kept as it is.
                entity.Id = Guid.NewGuid().ToString("N");
            }

            Func<Task> action = async () =>
            {
                // The local insert queues a pending operation. The push then sends every pending
                // change in the sync context, not just this one.
                await LocalTable.InsertAsync(entity);

                // When offline, or when the push fails, the change stays queued locally for a
                // later push.
                if (pushToRemote)
                    await PushAsync();
            };

            await SafeExecute(() => action.Invoke());
        }

        /// <summary>
        ///     Updates an entity in the cache and remote database.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="pushToRemote">
        ///     If true then the cache will be pushed sending this update to the remote server. This is not just for /this/ entity,
        ///     but for all changes that are in the cache.
        /// </param>
        public virtual async Task UpdateAsync(T entity, bool pushToRemote = true)
        {
            Func<Task> action = async () =>
            {
                // Stamped with the device clock before saving, so Get(id, true) prefers this edit
                // over remote copies stamped earlier.
                entity.UpdatedAt = DateTimeOffset.UtcNow;
                // The update carries the version this device last had for the row, so only another device's newer row is a conflict.
                entity.Version = (await LocalTable.LookupAsync(entity.Id))?.Version ?? entity.Version;
                await LocalTable.UpdateAsync(entity);

                if (pushToRemote)
                    await PushAsync();
            };

            await SafeExecute(() => action.Invoke());
        }

        /// <summary>
        ///     Deletes an entity from the cache and remote database.
        /// </summary>
        /// <param name="entity">The entity to delete.</param>
        /// <param name="pushToRemote">
        ///     If true then the cache will be pushed sending this update to the remote server. This is not just for /this/ entity,
        ///     but for all changes that are in the cache.
        /// </param>
        public virtual async Task DeleteAsync(T entity, bool pushToRemote = true)
        {
            Func<Task> action = async () =>
            {
                await LocalTable.DeleteAsync(entity);

                if (pushToRemote)
                    await PushAsync();
            };

            await SafeExecute(() => action.Invoke());
        }

        /// <summary>
        ///     Looks up the total number of entities matching the predicate.
        /// </summary>
        /// <param name="predicate">An expression to filter on.</param>
        /// <returns>The number of entities matching the predicate.</returns>
        public async Task<long> Count(Expression<Func<T, bool>> predicate = null)
        {
            long count = 0;

            try
            {
                await InitializeSyncContextIfNeeded();

                // Take(0) loads no rows. IncludeTotalCount still asks for the total number of
                // matches.
                var queryForCount = predicate == null
                    ? LocalTable.CreateQuery().Take(0).IncludeTotalCount()
                    : LocalTable.CreateQuery().Where(predicate).Take(0).IncludeTotalCount();

                var collectionForCount = new MobileServiceCollection<T>(queryForCount, 0);
                await collectionForCount.LoadMoreItemsAsync(0);
                count = collectionForCount.TotalCount;
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
            // A failed count returns 0, which cannot be told apart from an empty table.
            return count;
        }

        /// <summary>
        ///     Upserts items into the local data store.
        /// </summary>
        /// <param name="entities">The item to upsert.</param>
        public async Task UpsertToCache(params T[] entities)
        {
            // A null array is reported, not thrown.
            if (entities == null)
            {
                ReportException(new Exception("UpsertToCache has null entity"));
                return;
            }

            foreach (var item in entities)
            {
                // The timestamp is set to the device clock on every item, overwriting whatever
                // UpdatedAt the server sent.
                item.UpdatedAt = DateTimeOffset.UtcNow;
            }

            // Null items are dropped here. ReferenceLoopHandling.Ignore lets objects with
            // reference cycles serialize without throwing.
            var objs = entities.Where(x => x != null).Select(x => JObject.FromObject(x, new JsonSerializer { ReferenceLoopHandling = ReferenceLoopHandling.Ignore })).ToList();

            // Writing straight to the store bypasses the sync table, so no pending operation is
            // queued and nothing is pushed. The table name is the type name of T. Properties
            // without a matching column are ignored.
            await SafeExecute(() => MobileClient.SyncContext.Store.UpsertAsync(typeof(T).Name, objs, true));
        }

        /// <summary>
        ///     Upserts items into the local data store.
        /// </summary>
        /// <param name="name">The name of the table</param>
        /// <param name="items">The items to upsert.</param>
        /// <param name="ignoreMissingColumns">If true then ignore properties on the object that don't exist on the table.</param>
        public async Task UpsertAsync(string name, JObject[] items, bool ignoreMissingColumns)
        {
            await SafeExecute(() => MobileClient.SyncContext.Store.UpsertAsync(name, items, ignoreMissingColumns));
        }

        /// <summary>
        ///     Pushes changes to the remote server. This is not just for /this/ entity,
        ///     but for all changes that are in the cache. This will fetch the required
        ///     consolidated set of changes from the client cache and call the remote
        ///     table and use the API appropriate for each change, depending on whether
        ///     it was insert/update/delete.
        /// </summary>
        public virtual async Task PushAsync()
        {
            // Skipped when offline or when IsLocalOnly is true. Queued changes wait for a later
            // push.
            if (AllowRemote)
            {
                try
                {
                    await InitializeSyncContextIfNeeded();
                    await MobileClient.SyncContext.PushAsync();
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                }
            }
        }

        /// <summary>
        ///     Gets all items directly from the remote server, without any cache.
        /// </summary>
        /// <param name="predicate">An expression to filter on.</param>
        /// <param name="latestFirst">If true the newest items come first.</param>
        /// <returns>The items retrieved from the remote server.</returns>
        public async Task<MobileServiceCollection<T>> GetRemoteItemsOnlyAsync(Expression<Func<T, bool>> predicate, bool latestFirst = false)
        {
            // Exceptions are not caught here and reach the caller.
            if (AllowRemote)
            {
                var query = MobileClient.GetTable<T>().CreateQuery().Where(predicate);
                if (latestFirst)
                {
                    var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "x");
                    var expression =
                        System.Linq.Expressions.Expression.Lambda<Func<T, DateTimeOffset?>>(
                            System.Linq.Expressions.Expression.Property(parameter, typeof(DTO.Responses.IDTO).GetProperty(nameof(DTO.Responses.IDTO.CreatedAt)).GetMethod),
                            parameter);

                    query = query.OrderByDescending(expression);
                }

                MobileServiceCollection<T> collection = new MobileServiceCollection<T>(query, PageSize);
                await collection.LoadMoreItemsAsync(0);
                return collection;
            }
            // Null, not an empty collection, when remote access is not allowed.
            return null;
        }

        /// <summary>
        ///     Gets the IMobileServiceTableQuery for local table.
        /// </summary>
        /// <returns>The local table query.</returns>
        public IMobileServiceTableQuery<T> GetLocalTableQuery()
        {
            return LocalTable.CreateQuery();
        }

        /// <summary>
        ///     Gets the remote table query.
        /// </summary>
        /// <returns>The remote table query.</returns>
        public IMobileServiceTableQuery<T> GetRemoteTableQuery()
        {
            return RemoteTable.CreateQuery();
        }

        /// <summary>
        ///     Purges the cache for the named query.
        /// </summary>
        /// <param name="queryName">Name for query.</param>
        public async Task PurgeAsync(string queryName)
        {
            await SafeExecute(() => LocalTable.PurgeAsync(queryName, LocalTable.CreateQuery().Where(x => false), default(CancellationToken)));
        }

        /// <summary>
        ///     Purges all data corrisponding to the entity and query used to populate that entity from the cache.
        /// </summary>
        /// <param name="query">Query to queuery.</param>
        public async Task PurgeAsync(IMobileServiceTableQuery<T> query)
        {
            await SafeExecute(() => LocalTable.PurgeAsync(query));
        }

        /// <summary>
        /// Pulls the remote items matching the query into the local table.
        /// </summary>
        public async Task PullAsync(string queryId, IMobileServiceTableQuery<T> query, CancellationToken cancellationToken, PullOptions pullOptions)
        {
            if (!AllowRemote)
                return;

            // A null pullOptions falls back to pages of PageSize items.
            await SafeExecute(() => LocalTable.PullAsync(queryId, query, cancellationToken, pullOptions ??
                new PullOptions { MaxPageSize = PageSize }));
        }

        /// <summary>
        ///     Reports an exception to the insights service.
        /// </summary>
        /// <param name="ex">Exception.</param>
        protected async void ReportException(Exception ex)
        {
            var invalidOperationException = ex as MobileServiceInvalidOperationException;

            // Cancellation is recognised only by these exact reason phrases. Such requests, such
            // as those after a logout cancel, are not reported.
            if (!string.IsNullOrEmpty(invalidOperationException?.Response?.ReasonPhrase) &&
               ((invalidOperationException.Response.ReasonPhrase == OperationCanceledReasonPhrase) ||
               (invalidOperationException.Response.ReasonPhrase == TaskCanceledReasonPhrase)))
            {
                // Canceled requests are not reported.
            }
            else
            {
                var dictionary = new Dictionary<string, string>();
                // GetType gives the runtime type, so reports name the concrete subclass, for
                // example BlogRepository.
                dictionary.Add("Repository", GetType().Name);
                InsightsService.ReportException(ex, dictionary,Severity.Error);
            }
        }

        private void BaseRepository_LoggedOut(object sender, EventArgs e)
        {
            CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Initializes the local database before every action. All exceptions are reported and
        /// swallowed, so callers cannot tell success from failure.
        /// </summary>
        private async Task SafeExecute(Func<Task> action)
        {
            try
            {
                await InitializeSyncContextIfNeeded();
                await action();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        private async Task InitializeSyncContextIfNeeded()
        {
            // The local database is opened on first use by whichever operation comes first.
            if (!MobileClient.SyncContext.IsInitialized)
            {
                await MobileClient.InitLocalDatabaseAsync("clubbable_db", InsightsService);
            }
        }

        #endregion
    }
}
