// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.MobileServicePushStatus (Azure Mobile Apps client):
// how a push ended.
namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public enum MobileServicePushStatus
    {
        Complete = 0,
        CancelledByNetworkError = 3,
        CancelledByAuthenticationError = 4
    }
}
