// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.MobileServiceTableOperationError (Azure Mobile Apps client):
// a pushed operation the backend refused; the handler may cancel it and keep the server's copy or drop the item.
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public class MobileServiceTableOperationError
    {
        private readonly MobileServiceSyncContext context;
        private readonly string operationId;
        private readonly string itemId;

        internal MobileServiceTableOperationError(MobileServiceSyncContext context, string operationId, string itemId, HttpStatusCode? status,
            MobileServiceTableOperationKind operationKind, string tableName, JObject item, string rawResult, JObject result)
        {
            this.context = context;
            this.operationId = operationId;
            this.itemId = itemId;
            Status = status;
            OperationKind = operationKind;
            TableName = tableName;
            Item = item;
            RawResult = rawResult;
            Result = result;
        }

        public bool Handled { get; set; }

        public HttpStatusCode? Status { get; }

        public MobileServiceTableOperationKind OperationKind { get; }

        public string TableName { get; }

        public JObject Item { get; }

        public string RawResult { get; }

        public JObject Result { get; }

        // Drops the queued operation and stores the given item (usually the server's copy) locally.
        public async Task CancelAndUpdateItemAsync(JObject item)
        {
            context.RemoveOperation(operationId);
            await context.Store.UpsertAsync(TableName, new[] { item }, true);
        }

        // Drops the queued operation and the item from the local table.
        public Task CancelAndDiscardItemAsync()
        {
            context.RemoveOperation(operationId);
            context.SQLiteStore.Delete(TableName, new[] { itemId });
            return Task.CompletedTask;
        }
    }
}
