// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceCollectionExtensions (Azure Mobile Apps client).
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    public static class MobileServiceCollectionExtensions
    {
        public static async Task<MobileServiceCollection<T, T>> ToCollectionAsync<T>(this IMobileServiceTableQuery<T> query, int pageSize = 0)
        {
            var collection = new MobileServiceCollection<T, T>(query, pageSize);
            await collection.LoadMoreItemsAsync();
            return collection;
        }
    }
}
