// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncHandler (Azure Mobile Apps client):
// called for each pushed operation and once when a push completes.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceSyncHandler
    {
        Task OnPushCompleteAsync(MobileServicePushCompletionResult result);

        Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation);
    }
}
