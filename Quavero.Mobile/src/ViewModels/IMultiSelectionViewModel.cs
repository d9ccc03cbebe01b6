using System.Threading.Tasks;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A multi-selection page; the caller awaits MultiSelectionTask for the result.
    /// </summary>
    public interface IMultiSelectionViewModel<T>
    {
        TaskCompletionSource<MultipleSelectionResult<T>> MultiSelectionTask { get; }
    }
}
