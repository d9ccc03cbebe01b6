// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.PullOptions (Azure Mobile Apps client).
namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public class PullOptions
    {
        public int MaxPageSize { get; set; } = 50;
    }
}
