// Stand-in for Microsoft.WindowsAzure.MobileServices.IQueryResultEnumerable<T> (Azure Mobile Apps client): the items a
// query read, with the total count when the query asked for it (-1 otherwise).
using System.Collections.Generic;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IQueryResultEnumerable<out T> : IEnumerable<T>
    {
        long TotalCount { get; }
    }

    internal sealed class QueryResultEnumerable<T> : IQueryResultEnumerable<T>
    {
        private readonly List<T> items;

        internal QueryResultEnumerable(List<T> items, long totalCount)
        {
            this.items = items;
            TotalCount = totalCount;
        }

        public long TotalCount { get; }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
