using System.Collections.Generic;
using Quavero.Mobile.Enums;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// What a multi-selection page hands back: Done with the lists, or Cancelled.
    /// </summary>
    public class MultipleSelectionResult<T>
    {
        public MultipleSelectionResultStatus Status { get; set; } = MultipleSelectionResultStatus.Cancelled;

        public IList<T> SelectedItems { get; set; } = new List<T>();

        public List<T> DeselectedItems { get; set; } = new List<T>();
    }
}
