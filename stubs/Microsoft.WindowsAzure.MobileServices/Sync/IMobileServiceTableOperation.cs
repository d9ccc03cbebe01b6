// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceTableOperation (Azure Mobile Apps client):
// one queued change being pushed.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceTableOperation
    {
        IMobileServiceTable Table { get; }

        JObject Item { get; set; }

        MobileServiceTableOperationKind Kind { get; }

        Task<JObject> ExecuteAsync();
    }
}
