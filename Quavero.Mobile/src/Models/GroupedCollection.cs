using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// One group of a grouped list: its Key (shown in the group header) and its items.
    /// </summary>
    public class GroupedCollection<T, TKey> : ObservableCollection<T>
    {
        public GroupedCollection(TKey key, IEnumerable<T> items) : base(items)
        {
            Key = key;
        }

        public TKey Key { get; }
    }
}
