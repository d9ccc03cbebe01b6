// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.MobileServiceTableOperationKind (Azure Mobile Apps client).
namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public enum MobileServiceTableOperationKind
    {
        Insert = 0,
        Update = 1,
        Delete = 2
    }
}
