// Stand-in for the Azure Mobile Apps client's queued operation (Microsoft.WindowsAzure.MobileServices.Sync.MobileServiceTableOperation):
// ExecuteAsync sends the item to the backend (POST, PATCH with If-Match, DELETE) and returns the server's row.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    internal sealed class MobileServiceTableOperation : IMobileServiceTableOperation
    {
        private readonly MobileServiceTable table;

        internal MobileServiceTableOperation(MobileServiceTable table, MobileServiceTableOperationKind kind, JObject item)
        {
            this.table = table;
            Kind = kind;
            Item = item;
        }

        public IMobileServiceTable Table => table;

        public JObject Item { get; set; }

        public MobileServiceTableOperationKind Kind { get; }

        public Task<JObject> ExecuteAsync()
        {
            switch (Kind)
            {
                case MobileServiceTableOperationKind.Insert:
                    return table.InsertRowAsync(Item);
                case MobileServiceTableOperationKind.Update:
                    return table.UpdateRowAsync(Item);
                default:
                    return table.DeleteRowAsync(Item);
            }
        }
    }
}
