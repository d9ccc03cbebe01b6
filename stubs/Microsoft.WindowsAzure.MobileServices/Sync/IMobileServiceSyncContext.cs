// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncContext (Azure Mobile Apps client):
// the offline sync context: local store, handler, push.
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceSyncContext
    {
        bool IsInitialized { get; }

        IMobileServiceLocalStore Store { get; }

        Task InitializeAsync(IMobileServiceLocalStore store, IMobileServiceSyncHandler handler);

        Task PushAsync(CancellationToken cancellationToken);
    }
}
