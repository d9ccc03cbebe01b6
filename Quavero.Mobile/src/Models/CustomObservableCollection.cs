using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quavero.Mobile.Models
{
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        public CustomObservableCollection(IEnumerable<T> items) : base(items)
        {
        }
    }
}
