// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceLocalStore (Azure Mobile Apps client):
// the writes the app makes straight to the local store (no operation is queued).
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Query;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceLocalStore
    {
        Task UpsertAsync(string tableName, IEnumerable<JObject> items, bool ignoreMissingColumns);

        Task DeleteAsync(MobileServiceTableQueryDescription query);
    }
}
