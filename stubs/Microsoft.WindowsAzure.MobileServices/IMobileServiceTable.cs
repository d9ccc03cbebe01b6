// Stand-in for Microsoft.WindowsAzure.MobileServices.IMobileServiceTable and IMobileServiceTable<T>
// (Azure Mobile Apps client): a table on the backend.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceTable
    {
        string TableName { get; }
    }

    public interface IMobileServiceTable<T> : IMobileServiceTable
    {
        IMobileServiceTableQuery<T> CreateQuery();

        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);

        Task<T> LookupAsync(object id);

        Task<T> LookupAsync(object id, IDictionary<string, string> parameters);
    }
}
