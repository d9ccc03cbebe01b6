// Stand-in for the Azure Mobile Apps client's sync context (Microsoft.WindowsAzure.MobileServices.Sync.MobileServiceSyncContext):
// the operation queue (table __operations), push through the sync handler, pull by query id with delta
// tokens (table __config) and purge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    internal sealed class MobileServiceSyncContext : IMobileServiceSyncContext
    {
        private readonly MobileServiceClient client;
        private readonly SemaphoreSlim pushLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim queueLock = new SemaphoreSlim(1, 1);
        private IMobileServiceSyncHandler handler;

        internal MobileServiceSyncContext(MobileServiceClient client)
        {
            this.client = client;
        }

        public bool IsInitialized { get; private set; }

        public IMobileServiceLocalStore Store => SQLiteStore;

        internal MobileServiceSQLiteStore SQLiteStore { get; private set; }

        public Task InitializeAsync(IMobileServiceLocalStore store, IMobileServiceSyncHandler handler)
        {
            // Any store other than MobileServiceSQLiteStore fails this cast in this stub, unlike
            // the library, which accepts any IMobileServiceLocalStore.
            var sqliteStore = (MobileServiceSQLiteStore)store;
            sqliteStore.Initialize();
            SQLiteStore = sqliteStore;
            this.handler = handler;
            IsInitialized = true;
            return Task.CompletedTask;
        }

        internal IList<JObject> ReadTable(string tableName)
        {
            EnsureInitialized();
            return SQLiteStore.Read(tableName);
        }

        internal JObject Lookup(string tableName, string id)
        {
            EnsureInitialized();
            return SQLiteStore.Lookup(tableName, id);
        }

        // Writes the change to the local table and queues it, collapsed with a queued change of the same item:
        // insert+update stays an insert, insert+delete leaves nothing, update+delete becomes a delete.
        internal async Task ExecuteLocalAsync(string tableName, MobileServiceTableOperationKind kind, string itemId, JObject item)
        {
            EnsureInitialized();
            await queueLock.WaitAsync();
            try
            {
                JObject existing = Operations(tableName).FirstOrDefault(o => (string)o["itemId"] == itemId);
                var existingKind = (MobileServiceTableOperationKind?)(int?)existing?["kind"];
                if (existingKind == MobileServiceTableOperationKind.Delete)
                {
                    throw new InvalidOperationException("A delete operation on the item is already in the queue.");
                }
                if (existingKind != null && kind == MobileServiceTableOperationKind.Insert)
                {
                    throw new InvalidOperationException($"An {existingKind.ToString().ToLowerInvariant()} operation on the item is already in the queue.");
                }

                if (kind == MobileServiceTableOperationKind.Delete)
                {
                    SQLiteStore.Delete(tableName, new[] { itemId });
                }
                else
                {
                    await SQLiteStore.UpsertAsync(tableName, new[] { item }, false);
                }

                if (existing == null)
                {
                    AddOperation(tableName, kind, itemId, kind == MobileServiceTableOperationKind.Delete ? item : null);
                }
                else if (kind == MobileServiceTableOperationKind.Delete)
                {
                    RemoveOperation((string)existing["id"]);
                    if (existingKind == MobileServiceTableOperationKind.Update)
                    {
                        AddOperation(tableName, kind, itemId, item);
                    }
                }
            }
            finally
            {
                queueLock.Release();
            }
        }

        public async Task PushAsync(CancellationToken cancellationToken)
        {
            EnsureInitialized();
            await pushLock.WaitAsync(cancellationToken);
            try
            {
                var errors = new List<MobileServiceTableOperationError>();
                var status = MobileServicePushStatus.Complete;
                foreach (JObject queued in Operations(null).OrderBy(o => (long)o["sequence"]))
                {
                    string operationId = (string)queued["id"];
                    string tableName = (string)queued["tableName"];
                    string itemId = (string)queued["itemId"];
                    var kind = (MobileServiceTableOperationKind)(int)queued["kind"];
                    JObject item = kind == MobileServiceTableOperationKind.Delete ? queued["item"] as JObject : SQLiteStore.Lookup(tableName, itemId);
                    if (item == null)
                    {
                        RemoveOperation(operationId);
                        continue;
                    }

                    var operation = new MobileServiceTableOperation(client.GetTable(tableName), kind, item);
                    try
                    {
                        JObject result = handler == null ? await operation.ExecuteAsync() : await handler.ExecuteTableOperationAsync(operation);
                        if (result != null && kind != MobileServiceTableOperationKind.Delete)
                        {
                            await SQLiteStore.UpsertAsync(tableName, new[] { result }, true);
                        }
                        RemoveOperation(operationId);
                    }
                    catch (MobileServiceInvalidOperationException ex) when (ex.Response?.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        status = MobileServicePushStatus.CancelledByAuthenticationError;
                        break;
                    }
                    catch (HttpRequestException)
                    {
                        status = MobileServicePushStatus.CancelledByNetworkError;
                        break;
                    }
                    catch (MobileServiceInvalidOperationException ex)
                    {
                        string rawResult = ex.Response?.Content == null ? null : await ex.Response.Content.ReadAsStringAsync();
                        JObject serverItem = null;
                        try
                        {
                            serverItem = MobileServiceClient.ParseJson(rawResult) as JObject;
                        }
                        catch (Newtonsoft.Json.JsonException)
                        {
                        }
                        errors.Add(new MobileServiceTableOperationError(this, operationId, itemId, ex.Response?.StatusCode, kind, tableName, operation.Item, rawResult, serverItem));
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new MobileServiceTableOperationError(this, operationId, itemId, null, kind, tableName, operation.Item, ex.Message, null));
                    }
                }

                var pushResult = new MobileServicePushCompletionResult(status, errors);
                if (handler != null)
                {
                    await handler.OnPushCompleteAsync(pushResult);
                }
                if (status != MobileServicePushStatus.Complete || errors.Any(e => !e.Handled))
                {
                    throw new MobileServicePushFailedException(pushResult);
                }
            }
            finally
            {
                pushLock.Release();
            }
        }

        // Pushes first when the table has queued changes, then reads the table from the backend (deleted rows
        // included), selects the query's rows (newer than the query id's delta token) and stores them page by
        // page; rows with queued local changes are left alone.
        internal async Task PullAsync<U>(string tableName, string queryId, MobileServiceTableQuery<U> query, PullOptions options, CancellationToken cancellationToken)
        {
            EnsureInitialized();
            if (Operations(tableName).Any())
            {
                await PushAsync(cancellationToken);
            }

            string tokenKey = queryId == null ? null : $"deltaToken|{tableName}|{queryId}";
            DateTimeOffset? deltaToken = tokenKey == null ? null : ToDate(SQLiteStore.Lookup(MobileServiceLocalSystemTables.Config, tokenKey)?["value"]);
            var parameters = new Dictionary<string, string>(query.Parameters) { ["__includeDeleted"] = "true" };
            // This stub fetches every row of the backend table, then applies the delta token, the
            // query and the paging locally. The library instead sends the updatedAt filter,
            // ordering and page size to the server with each request.
            IEnumerable<JObject> rows = await client.GetTable(tableName).ReadRowsAsync(parameters);
            if (deltaToken != null)
            {
                rows = rows.Where(r => UpdatedAtOf(r) >= deltaToken);
            }
            List<JObject> selected = query.Select(rows, client.CreateSerializer());
            if (tokenKey != null)
            {
                selected = selected.OrderBy(r => UpdatedAtOf(r) ?? DateTimeOffset.MinValue).ToList();
            }

            var pending = new HashSet<string>(Operations(tableName).Select(o => (string)o["itemId"]));
            int pageSize = options != null && options.MaxPageSize > 0 ? options.MaxPageSize : 50;
            for (int start = 0; start < selected.Count; start += pageSize)
            {
                cancellationToken.ThrowIfCancellationRequested();
                List<JObject> page = selected.Skip(start).Take(pageSize).ToList();
                List<JObject> changed = page.Where(r => !pending.Contains(MobileServiceTable.IdOf(r))).ToList();
                List<JObject> upserts = changed.Where(r => !IsDeleted(r)).ToList();
                if (upserts.Count > 0)
                {
                    await SQLiteStore.UpsertAsync(tableName, upserts, true);
                }
                SQLiteStore.Delete(tableName, changed.Where(IsDeleted).Select(MobileServiceTable.IdOf));
                DateTimeOffset? newest = page.Max(UpdatedAtOf);
                if (tokenKey != null && newest != null)
                {
                    SQLiteStore.Upsert(MobileServiceLocalSystemTables.Config,
                        new[] { new JObject { ["id"] = tokenKey, ["value"] = newest.Value.ToString("o", CultureInfo.InvariantCulture) } }, false);
                }
            }
        }

        // Deletes the query's rows from the local table and forgets the query id's delta token. Queued changes
        // of the table block the purge unless forced, which drops them too.
        internal Task PurgeAsync<U>(string tableName, string queryId, MobileServiceTableQuery<U> query, bool force)
        {
            EnsureInitialized();
            List<JObject> operations = Operations(tableName).ToList();
            if (operations.Count > 0)
            {
                if (!force)
                {
                    throw new InvalidOperationException("The table cannot be purged because it has pending operations.");
                }
                SQLiteStore.Delete(MobileServiceLocalSystemTables.OperationQueue, operations.Select(o => (string)o["id"]));
            }
            if (queryId != null)
            {
                SQLiteStore.Delete(MobileServiceLocalSystemTables.Config, new[] { $"deltaToken|{tableName}|{queryId}" });
            }
            IList<JObject> rows = SQLiteStore.Read(tableName);
            IEnumerable<JObject> purged = query == null ? rows : query.Select(rows, client.CreateSerializer());
            SQLiteStore.Delete(tableName, purged.Select(MobileServiceTable.IdOf));
            return Task.CompletedTask;
        }

        internal void RemoveOperation(string operationId)
        {
            SQLiteStore.Delete(MobileServiceLocalSystemTables.OperationQueue, new[] { operationId });
        }

        private void AddOperation(string tableName, MobileServiceTableOperationKind kind, string itemId, JObject item)
        {
            long sequence = Operations(null).Select(o => (long)o["sequence"]).DefaultIfEmpty(0).Max() + 1;
            SQLiteStore.Upsert(MobileServiceLocalSystemTables.OperationQueue, new[]
            {
                new JObject
                {
                    ["id"] = Guid.NewGuid().ToString(),
                    ["kind"] = (int)kind,
                    ["tableName"] = tableName,
                    ["itemId"] = itemId,
                    ["item"] = item,
                    ["sequence"] = sequence
                }
            }, false);
        }

        private IEnumerable<JObject> Operations(string tableName)
        {
            return SQLiteStore.Read(MobileServiceLocalSystemTables.OperationQueue)
                .Where(o => tableName == null || string.Equals((string)o["tableName"], tableName, StringComparison.OrdinalIgnoreCase));
        }

        private void EnsureInitialized()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("SyncContext is not yet initialized.");
            }
        }

        private static bool IsDeleted(JObject row)
        {
            JToken deleted = row.GetValue(MobileServiceSystemColumns.Deleted, StringComparison.OrdinalIgnoreCase);
            return deleted != null && deleted.Type == JTokenType.Boolean && (bool)deleted;
        }

        private static DateTimeOffset? UpdatedAtOf(JObject row)
        {
            return ToDate(row.GetValue(MobileServiceSystemColumns.UpdatedAt, StringComparison.OrdinalIgnoreCase));
        }

        private static DateTimeOffset? ToDate(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            object value = ((JValue)token).Value;
            if (value is DateTimeOffset offset)
            {
                return offset;
            }
            if (value is DateTime dateTime)
            {
                return new DateTimeOffset(dateTime);
            }
            return DateTimeOffset.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out offset)
                ? offset : (DateTimeOffset?)null;
        }
    }
}
