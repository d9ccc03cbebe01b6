// Stand-in for Microsoft.WindowsAzure.MobileServices.IMobileServiceTableQuery<T> (Azure Mobile Apps client):
// a query over a remote or a local table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceTableQuery<T>
    {
        IQueryable<T> Query { get; set; }

        IDictionary<string, string> Parameters { get; }

        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);

        IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector);

        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);

        IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector);

        IMobileServiceTableQuery<T> Take(int count);

        IMobileServiceTableQuery<T> IncludeTotalCount();

        IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters);

        System.Threading.Tasks.Task<IEnumerable<T>> ToEnumerableAsync();
    }
}
