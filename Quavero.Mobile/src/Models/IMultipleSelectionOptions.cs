using System.Collections.Generic;

namespace Quavero.Mobile.Models
{
    public interface IMultipleSelectionOptions<T>
    {
        IEnumerable<T> InitialSelection { get; set; }
        IEnumerable<T> ItemsToExclude { get; set; }
        /// <summary>
        /// Upper bound on how many items may be selected at once.
        /// </summary>
        int MaximumSelectableItemCount { get; set; }
    }

    public interface ISelection
    {
        bool Selected { get; set; }
    }
}
