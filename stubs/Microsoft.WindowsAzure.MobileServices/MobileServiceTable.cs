// Stand-in for the Azure Mobile Apps client's remote table (Microsoft.WindowsAzure.MobileServices.MobileServiceTable):
// GET/POST/PATCH/DELETE on tables/{name} at the backend.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    internal class MobileServiceTable : IMobileServiceTable, IQueryTarget
    {
        internal MobileServiceTable(string tableName, MobileServiceClient client)
        {
            TableName = tableName;
            Client = client;
        }

        public string TableName { get; }

        public MobileServiceClient Client { get; }

        public async Task<IList<JObject>> ReadRowsAsync(IDictionary<string, string> parameters)
        {
            JToken rows = await Client.SendAsync(HttpMethod.Get, TablePath(null), parameters, null, null);
            return rows == null ? new List<JObject>() : rows.Children<JObject>().ToList();
        }

        internal async Task<JObject> LookupRowAsync(object id, IDictionary<string, string> parameters)
        {
            // A null id is not checked here and becomes an empty path segment, unlike the library,
            // which rejects a null id with an exception.
            return (JObject)await Client.SendAsync(HttpMethod.Get, TablePath(Convert.ToString(id)), parameters, null, null);
        }

        internal async Task<JObject> InsertRowAsync(JObject item)
        {
            return await Client.SendAsync(HttpMethod.Post, TablePath(null), null, item, null) as JObject;
        }

        internal async Task<JObject> UpdateRowAsync(JObject item)
        {
            return await Client.SendAsync(new HttpMethod("PATCH"), TablePath(IdOf(item)), null, item, VersionHeader(item)) as JObject;
        }

        internal async Task<JObject> DeleteRowAsync(JObject item)
        {
            return await Client.SendAsync(HttpMethod.Delete, TablePath(IdOf(item)), null, null, VersionHeader(item)) as JObject;
        }

        internal static string IdOf(JObject item)
        {
            return (string)item.GetValue(MobileServiceSystemColumns.Id, StringComparison.OrdinalIgnoreCase);
        }

        private static IDictionary<string, string> VersionHeader(JObject item)
        {
            string version = (string)item.GetValue(MobileServiceSystemColumns.Version, StringComparison.OrdinalIgnoreCase);
            return string.IsNullOrEmpty(version) ? null : new Dictionary<string, string> { { "If-Match", "\"" + version + "\"" } };
        }

        private string TablePath(string id)
        {
            return "tables/" + Uri.EscapeDataString(TableName) + (id == null ? string.Empty : "/" + Uri.EscapeDataString(id));
        }
    }

    internal sealed class MobileServiceTable<T> : MobileServiceTable, IMobileServiceTable<T>
    {
        internal MobileServiceTable(string tableName, MobileServiceClient client) : base(tableName, client)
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

        public Task<T> LookupAsync(object id)
        {
            return LookupAsync(id, null);
        }

        public async Task<T> LookupAsync(object id, IDictionary<string, string> parameters)
        {
            return Client.ToObject<T>(await LookupRowAsync(id, parameters));
        }
    }
}
