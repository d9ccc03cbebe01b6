using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.Mobile.Models;
using Quavero.DTO.Responses;
using Quavero.Enum;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Login takes either a LoginResult or a MobileServiceUser. After either, call
    /// LoadAdditionalData and then LoginCompleted. Check LoginDisabled before trying a login.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// Set the current user namespace for plugins such as deviceinstallation
        /// </summary>
        /// <param name="loginResult"></param>
        /// <returns></returns>
        Task Login(LoginResult loginResult);

        /// <summary>
        /// Login using SignalR and Microsoft account provider
        /// </summary>
        /// <param name="mobileServiceUser"></param>
        /// <returns></returns>
        Task Login(MobileServiceUser mobileServiceUser);

        Task Logout(string loadingMessage = null);

        /// <summary>
        /// Set the logged in user details/settings
        /// </summary>
        /// <returns></returns>
        Task SetLoggedInUser();

        /// <summary>
        ///     Formats provider access token into JObject format required for Azure API
        /// </summary>
        /// <returns>
        /// a JObject version of the ProviderAccessToken
        /// </returns>
        JObject FormatProviderAccessTokenAsJObject();

        /// <summary>
        /// Used to check the token has not expired already or is about to
        /// This is used when making sure we're passing a valid token to SignalR hearbeat? : http://www.asp.net/signalr/overview/guide-to-the-api/mapping-users-to-connections#authentication token
        /// </summary>
        /// <returns></returns>
        bool IsTokenGoingToExpire(string token, double delayInMinutes = 1);

        /// <summary>
        /// Get the latest access token (this needs to be sent to SignalR heartbeat to keep main instance alive)
        /// </summary>
        string AzureAccessToken { get; }

        /// <summary>
        /// Returns the new token as a string; AzureAccessToken reads the latest one later.
        /// </summary>
        Task<string> RefreshAzureAccessToken();

        Task<string> CheckFacebookAccessToken();

        /// <summary>
        /// The user logged in provider (if any)
        /// </summary>
        LoginProvider LoginProvider { get; }

        /// <summary>
        /// The provider token
        /// </summary>
        string ProviderAccessToken { get; set; }

        string IdToken { get; set; }

        /// <summary>
        /// Read after SetLoggedInUser has run.
        /// </summary>
        User LoggedInUser { get; }

        /// <summary>
        /// Determine whether to disable login attempt - used for force logout from server
        /// </summary>
        bool LoginDisabled { get; }

        /// <summary>
        /// Method that needs to be called after login to load all related user data - settings...
        /// </summary>
        /// <returns></returns>
        Task LoadAdditionalData();

        /// <summary>
        /// Log out of signalr and clear local database - called after login if user was already logged in when app starts up
        /// </summary>
        /// <returns></returns>
        Task ClearLocalDataAndSettings();

        Task SetLastSeenDate();

        /// <summary>
        /// Called after login process has finished and main user data fetched
        /// </summary>
        /// <param name="isAutoLogin"></param>
        /// <returns></returns>
        Task LoginCompleted(bool isAutoLogin = false);

        /// <summary>
        /// checkIfOnMainView defaults to true.
        /// </summary>
        Task<Survey> LaunchSurveyIfAny(bool checkIfOnMainView = true);
    }
}
