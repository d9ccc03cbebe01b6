using System.Collections.Generic;
using System.Linq;

namespace Quavero.Mobile.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Splits the list into consecutive lists of at most size items.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(this List<T> source, int size)
        {
            return source.Select((item, index) => new { item, index })
                .GroupBy(x => x.index / size)
                .Select(x => x.Select(y => y.item).ToList())
                .ToList();
        }
    }
}
