using Quavero.Mobile.Helpers;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Quavero.Mobile.Services.Implementations
{
    public class CustomMobileServiceSQLiteStore : MobileServiceSQLiteStore
    {
        public CustomMobileServiceSQLiteStore(string fileName) : base(fileName)
        {
        }

        /// <summary>
        /// Static, so every store instance in the process shares this one slot and at most one SQL
        /// statement runs at a time.
        /// </summary>
        public static SemaphoreSlim Locker = new SemaphoreSlim(1,1);

        protected override void ExecuteNonQueryInternal(string sql, IDictionary<string, object> parameters)
        {
            AsyncHelpers.RunSync(async () =>
            {
                // Wait to get hold of the shared object
                await Locker.WaitAsync().ContinueWith(
                    t => {
                        // The release sits in finally so that a failing statement still frees the
                        // slot. Without it, every later query and write would wait forever.
                        try
                        {
                            // Run your code
                            base.ExecuteNonQueryInternal(sql, parameters);
                        }
                        finally
                        {
                            Locker.Release();
                        }
                    });
            });
        }

        protected override IList<JObject> ExecuteQueryInternal(TableDefinition table, string sql, IDictionary<string, object> parameters)
        {
            return AsyncHelpers.RunSync<IList<JObject>>(async () => {
                // Reads take the same lock as writes, so a query never overlaps a statement run
                // through this store.
                try
                {
                    // Wait to get hold of the shared object
                    await Locker.WaitAsync();

                    // Run your code
                    return base.ExecuteQueryInternal(table, sql, parameters);


                }
                finally
                {
                    Locker.Release();
                }
            });
        }


        public override Task UpsertAsync(string tableName, IEnumerable<JObject> items, bool ignoreMissingColumns)
        {
            // Chat rows can arrive without these keys. Each missing one is added as an explicit
            // JSON null before the upsert. Only the first item of the batch is patched.
            if (tableName == "ChatMessage")
            {
                if (items != null)
                {
                    var item = items.ToList().FirstOrDefault();
                    if (item != null)
                    {
                        if (!item.ContainsKey("attachmentLink"))
                        {
                            item.Add("attachmentLink", JToken.Parse("null"));
                        }

                        if (!item.ContainsKey("thumbnailLink"))
                        {
                            item.Add("thumbnailLink", JToken.Parse("null"));
                        }

                        if (!item.ContainsKey("message"))
                        {
                            item.Add("message", JToken.Parse("null"));
                        }
                    }
                }
            }

            return base.UpsertAsync(tableName,items,ignoreMissingColumns);
        }
    }
}
