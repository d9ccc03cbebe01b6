using System.Collections.Generic;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of a multi-selection page.
    /// </summary>
    public class MultipleSelectionOptions<T> : IMultipleSelectionOptions<T>
    {
        public IEnumerable<T> InitialSelection { get; set; } = new List<T>();

        public IEnumerable<T> ItemsToExclude { get; set; }

        public int MaximumSelectableItemCount { get; set; }

        public object AdditionalParam { get; set; }
    }
}
