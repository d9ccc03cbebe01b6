using System.Threading.Tasks;

namespace Quavero.Mobile.ViewModels.Base
{
    /// <summary>
    /// A view model that may refuse to be closed (e.g. unsaved changes).
    /// </summary>
    public interface ICanCancelClosing
    {
        Task<bool> CanClose();
    }
}
