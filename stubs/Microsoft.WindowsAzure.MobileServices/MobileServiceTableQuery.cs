// Stand-in for the Azure Mobile Apps client's query (Microsoft.WindowsAzure.MobileServices.MobileServiceTableQuery<T>).
// The operators build a LINQ expression; running the query reads the table's rows (remote: GET tables/{name}
// with the custom parameters; local: the SQLite table) and evaluates the expression over them in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    // What a query reads its rows from: a remote table or a sync table.
    internal interface IQueryTarget
    {
        string TableName { get; }

        MobileServiceClient Client { get; }

        Task<IList<JObject>> ReadRowsAsync(IDictionary<string, string> parameters);
    }

    internal sealed class MobileServiceTableQuery<T> : IMobileServiceTableQuery<T>
    {
        internal MobileServiceTableQuery(IQueryTarget target)
            : this(target, new EnumerableQuery<T>(Enumerable.Empty<T>()), new Dictionary<string, string>(), false)
        {
        }

        private MobileServiceTableQuery(IQueryTarget target, IQueryable<T> query, IDictionary<string, string> parameters, bool includeTotalCount)
        {
            Target = target;
            Query = query;
            Parameters = parameters;
            RequestTotalCount = includeTotalCount;
        }

        public IQueryable<T> Query { get; set; }

        public IDictionary<string, string> Parameters { get; }

        internal IQueryTarget Target { get; }

        internal bool RequestTotalCount { get; }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) => With(Queryable.Where(Query, predicate));

        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector) => With(Queryable.OrderBy(Query, keySelector));

        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector) => With(Queryable.OrderByDescending(Query, keySelector));

        public IMobileServiceTableQuery<T> ThenBy<TKey>(Expression<Func<T, TKey>> keySelector) => With(Queryable.ThenBy((IOrderedQueryable<T>)Query, keySelector));

        public IMobileServiceTableQuery<T> Take(int count) => With(Queryable.Take(Query, count));

        internal MobileServiceTableQuery<T> Skip(int count) => With(Queryable.Skip(Query, count));

        /// <summary>
        /// The count is taken from the rows read into memory, not returned by the backend as in the
        /// library.
        /// </summary>
        public IMobileServiceTableQuery<T> IncludeTotalCount() => new MobileServiceTableQuery<T>(Target, Query, Parameters, true);

        public IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> parameters)
        {
            var merged = new Dictionary<string, string>(Parameters);
            foreach (var pair in parameters ?? new Dictionary<string, string>())
            {
                merged[pair.Key] = pair.Value;
            }
            return new MobileServiceTableQuery<T>(Target, Query, merged, RequestTotalCount);
        }

        public async Task<IEnumerable<T>> ToEnumerableAsync()
        {
            var result = await ExecuteAsync();
            return new QueryResultEnumerable<T>(result.Items, result.TotalCount);
        }

        // Reads this query's table and returns the selected items and the total count (-1 unless requested).
        internal async Task<(List<T> Items, long TotalCount)> ExecuteAsync()
        {
            IList<JObject> rows = await Target.ReadRowsAsync(Parameters);
            JsonSerializer serializer = Target.Client.CreateSerializer();
            List<T> all = rows.Select(r => r.ToObject<T>(serializer)).ToList();
            long total = RequestTotalCount ? Evaluate(all, false).Count : -1;
            return (Evaluate(all, true), total);
        }

        // Runs the expression over rows deserialized as T and returns the selected rows, in query order.
        internal List<JObject> Select(IEnumerable<JObject> rows, JsonSerializer serializer)
        {
            var byItem = new Dictionary<object, JObject>(ReferenceComparer.Instance);
            var items = new List<T>();
            foreach (JObject row in rows)
            {
                T item = row.ToObject<T>(serializer);
                byItem[item] = row;
                items.Add(item);
            }
            return Evaluate(items, true).Select(i => byItem[i]).ToList();
        }

        private List<T> Evaluate(IEnumerable<T> items, bool withPaging)
        {
            var source = new EnumerableQuery<T>(items);
            Expression expression = new Rebinder(source, withPaging).Visit(Query.Expression);
            return ((IQueryProvider)source).CreateQuery<T>(expression).ToList();
        }

        private MobileServiceTableQuery<T> With(IQueryable<T> query) => new MobileServiceTableQuery<T>(Target, query, Parameters, RequestTotalCount);

        // Puts the rows in place of the query's empty source; without paging, drops Take/Skip (for the total count).
        private sealed class Rebinder : ExpressionVisitor
        {
            private readonly EnumerableQuery<T> source;
            private readonly bool withPaging;

            public Rebinder(EnumerableQuery<T> source, bool withPaging)
            {
                this.source = source;
                this.withPaging = withPaging;
            }

            protected override Expression VisitConstant(ConstantExpression node)
            {
                return node.Value is EnumerableQuery<T> ? Expression.Constant(source, node.Type) : node;
            }

            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (!withPaging && node.Method.DeclaringType == typeof(Queryable) && (node.Method.Name == "Take" || node.Method.Name == "Skip"))
                {
                    return Visit(node.Arguments[0]);
                }
                return base.VisitMethodCall(node);
            }
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
