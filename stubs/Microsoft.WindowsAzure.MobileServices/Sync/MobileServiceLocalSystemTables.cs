// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.MobileServiceLocalSystemTables (Azure Mobile Apps client):
// the store's own tables: the operation queue, push errors and sync settings (delta tokens).
using System.Collections.Generic;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public static class MobileServiceLocalSystemTables
    {
        internal const string OperationQueue = "__operations";
        internal const string SyncErrors = "__errors";
        internal const string Config = "__config";

        public static IEnumerable<string> All { get; } = new[] { OperationQueue, SyncErrors, Config };
    }
}
