// Stand-in for the Azure Mobile Apps client's sync table (Microsoft.WindowsAzure.MobileServices.Sync.MobileServiceSyncTable<T>):
// reads from the local SQLite table; inserts, updates and deletes are written locally and queued for push.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    internal class MobileServiceSyncTable : IMobileServiceSyncTable, IQueryTarget
    {
        internal MobileServiceSyncTable(string tableName, MobileServiceClient client)
        {
            TableName = tableName;
            Client = client;
        }

        public string TableName { get; }

        public MobileServiceClient Client { get; }

        internal MobileServiceSyncContext Context => (MobileServiceSyncContext)Client.SyncContext;

        public Task<IList<JObject>> ReadRowsAsync(IDictionary<string, string> parameters)
        {
            return Task.FromResult(Context.ReadTable(TableName));
        }
    }

    internal sealed class MobileServiceSyncTable<T> : MobileServiceSyncTable, IMobileServiceSyncTable<T>
    {
        internal MobileServiceSyncTable(string tableName, MobileServiceClient client) : base(tableName, client)
        {
        }

        public IMobileServiceTableQuery<T> CreateQuery()
        {
            return new MobileServiceTableQuery<T>(this);
        }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return CreateQuery().Where(predicate);
        }

        public Task<T> LookupAsync(string id)
        {
            return Task.FromResult(Client.ToObject<T>(Context.Lookup(TableName, id)));
        }

        public async Task InsertAsync(T instance)
        {
            JsonSerializer serializer = Client.CreateSerializer();
            JObject item = JObject.FromObject(instance, serializer);
            string id = (string)item[MobileServiceSystemColumns.Id];
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
                item[MobileServiceSystemColumns.Id] = id;
                Client.SerializerSettings.ContractResolver.ResolveIdProperty(typeof(T)).ValueProvider.SetValue(instance, id);
            }
            await Context.ExecuteLocalAsync(TableName, MobileServiceTableOperationKind.Insert, id, item);
        }

        public Task UpdateAsync(T instance)
        {
            return Execute(MobileServiceTableOperationKind.Update, instance);
        }

        public Task DeleteAsync(T instance)
        {
            return Execute(MobileServiceTableOperationKind.Delete, instance);
        }

        public async Task<IEnumerable<T>> ReadAsync()
        {
            return await ToListAsync();
        }

        public Task<IEnumerable<U>> ReadAsync<U>(IMobileServiceTableQuery<U> query)
        {
            JsonSerializer serializer = Client.CreateSerializer();
            IEnumerable<U> items = ((MobileServiceTableQuery<U>)query).Select(Context.ReadTable(TableName), serializer)
                .Select(r => r.ToObject<U>(serializer)).ToList();
            return Task.FromResult(items);
        }

        public Task<List<T>> ToListAsync()
        {
            JsonSerializer serializer = Client.CreateSerializer();
            return Task.FromResult(Context.ReadTable(TableName).Select(r => r.ToObject<T>(serializer)).ToList());
        }

        public Task PurgeAsync<U>(string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken)
        {
            return Context.PurgeAsync(TableName, queryId, (MobileServiceTableQuery<U>)query, false);
        }

        private Task Execute(MobileServiceTableOperationKind kind, T instance)
        {
            JObject item = JObject.FromObject(instance, Client.CreateSerializer());
            string id = (string)item[MobileServiceSystemColumns.Id];
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("The item must have an id.", nameof(instance));
            }
            return Context.ExecuteLocalAsync(TableName, kind, id, item);
        }
    }
}
