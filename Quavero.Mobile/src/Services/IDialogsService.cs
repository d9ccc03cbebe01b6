using System.Threading.Tasks;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Service for miscellaneous user dialogs, non-blocking
    /// </summary>
    public interface IDialogsService
    {
        /// <summary>
        /// Alert returns void; await AlertAsync to wait on the dialog.
        /// </summary>
        void Alert(string message, string title = null, string closeButton = null);
        Task AlertAsync(string message, string title = null, string closeButton = null);

        Task<bool> QuestionAsync(string message, string title = null, string acceptButton = null, string cancelButton = null);

        Task<string> ActionMenu(string title, string cancel, string destruction, params string[] items);

        /// <summary>
        /// Pair each ShowLoading with HideLoading, also on failure paths, or the loading overlay
        /// stays up.
        /// </summary>
        void ShowLoading(string title);

        void HideLoading();
    }
}
