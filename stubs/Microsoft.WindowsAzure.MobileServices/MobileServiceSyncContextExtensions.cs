// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceSyncContextExtensions (Azure Mobile Apps client).
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace Microsoft.WindowsAzure.MobileServices
{
    public static class MobileServiceSyncContextExtensions
    {
        public static Task PushAsync(this IMobileServiceSyncContext context)
        {
            return context.PushAsync(CancellationToken.None);
        }
    }
}
