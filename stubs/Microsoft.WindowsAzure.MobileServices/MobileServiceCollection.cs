// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceCollection<TTable,TCol> and MobileServiceCollection<T>
// (Azure Mobile Apps client): an ObservableCollection filled from a query, page by page.
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceCollection<TTable, TCol> : ObservableCollection<TCol>
    {
        private readonly IMobileServiceTableQuery<TTable> query;
        private readonly int pageSize;
        private int loaded;

        public MobileServiceCollection(IMobileServiceTableQuery<TTable> query, int pageSize = 0)
        {
            this.query = query;
            this.pageSize = pageSize;
        }

        public bool HasMoreItems { get; private set; } = true;

        public long TotalCount { get; private set; } = -1;

        // Loads the next page (pageSize rows, else count rows, else the whole query) and adds it.
        public async Task<int> LoadMoreItemsAsync(int count = 0)
        {
            var tableQuery = (MobileServiceTableQuery<TTable>)query;
            int size = pageSize > 0 ? pageSize : count;
            var page = size > 0 ? (MobileServiceTableQuery<TTable>)tableQuery.Skip(loaded).Take(size) : tableQuery;

            var result = await page.ExecuteAsync();
            if (tableQuery.RequestTotalCount)
            {
                TotalCount = result.TotalCount;
            }
            foreach (TTable item in result.Items)
            {
                Add((TCol)(object)item);
            }
            loaded += result.Items.Count;
            if (size <= 0 || result.Items.Count == 0)
            {
                HasMoreItems = false;
            }
            return result.Items.Count;
        }
    }

    public class MobileServiceCollection<T> : MobileServiceCollection<T, T>
    {
        public MobileServiceCollection(IMobileServiceTableQuery<T> query, int pageSize = 0) : base(query, pageSize)
        {
        }
    }
}
