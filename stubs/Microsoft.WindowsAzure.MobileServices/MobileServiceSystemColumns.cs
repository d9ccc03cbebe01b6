// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceSystemColumns (Azure Mobile Apps client):
// the JSON names of the system columns.
namespace Microsoft.WindowsAzure.MobileServices
{
    public static class MobileServiceSystemColumns
    {
        public static readonly string Id = "id";

        internal const string UpdatedAt = "updatedAt";

        internal const string Version = "version";

        internal const string Deleted = "deleted";
    }
}
