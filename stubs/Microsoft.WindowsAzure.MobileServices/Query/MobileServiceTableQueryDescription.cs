// Stand-in for Microsoft.WindowsAzure.MobileServices.Query.MobileServiceTableQueryDescription (Azure Mobile Apps client):
// here only "every row of a table", as the app uses it with IMobileServiceLocalStore.DeleteAsync.
namespace Microsoft.WindowsAzure.MobileServices.Query
{
    public sealed class MobileServiceTableQueryDescription
    {
        public MobileServiceTableQueryDescription(string tableName)
        {
            TableName = tableName;
        }

        internal string TableName { get; }
    }
}
