using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of a single-selection page. A null PopAfterSelection keeps the page default.
    /// </summary>
    public class SingleSelectionOptions<T>
    {
        public T InitialSelection { get; set; }

        public IEnumerable<T> ItemsToExclude { get; set; }

        public bool? PopAfterSelection { get; set; }

        public Func<T, Task<bool>> Validate { get; set; }

        public bool IsPageModal { get; set; }

        public object AdditionalParam { get; set; }
    }
}
