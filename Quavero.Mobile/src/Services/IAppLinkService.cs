using Quavero.DTO.Responses;
using Xamarin.Forms;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Used to work with App links and register them if app was opened from one
    /// </summary>
    public interface IAppLinkService
    {
        void RegisterAppLink(Club club, City city);

        /// <summary>
        /// Builds the entry only; RegisterAppLink is the call that registers it.
        /// </summary>
        AppLinkEntry GetAppLink(Club club, City city);
    }
}
