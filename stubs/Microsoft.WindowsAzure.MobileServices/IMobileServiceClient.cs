// Stand-in for Microsoft.WindowsAzure.MobileServices.IMobileServiceClient (Azure Mobile Apps client):
// the members the app calls through the interface.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceClient
    {
        MobileServiceUser CurrentUser { get; set; }

        IMobileServiceSyncContext SyncContext { get; }

        MobileServiceJsonSerializerSettings SerializerSettings { get; set; }

        IMobileServiceTable<T> GetTable<T>();

        IMobileServiceSyncTable<T> GetSyncTable<T>();

        IMobileServiceSyncTable GetSyncTable(string tableName);

        Task<JToken> InvokeApiAsync(string apiName, JToken body, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken));

        Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken));

        Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken));
    }
}
