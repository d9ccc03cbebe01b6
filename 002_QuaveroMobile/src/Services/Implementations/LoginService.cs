using System;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// The session: the signed-in user and the Mobile Apps client's token, kept in the settings so
    /// that a later start signs the user in again. So far only what the start needs (SetLoggedInUser,
    /// LoadAdditionalData, LoginCompleted); the login and logout themselves are not written yet.
    /// </summary>
    public class LoginService : ILoginService
    {
        private readonly IApp _app;
        private readonly IQuaveroMobileServiceClient _mobileClient;
        private readonly IUserRepository _userRepository;
        private readonly ICacheService _cacheService;
        private readonly IDeviceInfoService _deviceInfoService;

        public LoginService(IApp app, IQuaveroMobileServiceClient mobileClient, IUserRepository userRepository, ICacheService cacheService, IDeviceInfoService deviceInfoService)
        {
            _app = app;
            _mobileClient = mobileClient;
            _userRepository = userRepository;
            _cacheService = cacheService;
            _deviceInfoService = deviceInfoService;
        }

        public string AzureAccessToken => _app.GetSetting<string>(AppSettings.AzureAccessToken);

        public LoginProvider LoginProvider => _app.GetSetting(AppSettings.LoginProvider, LoginProvider.None);

        public string ProviderAccessToken
        {
            get { return _app.GetSetting<string>(AppSettings.ProviderAccessToken); }
            set { _app.SetSetting(AppSettings.ProviderAccessToken, value); }
        }

        public string IdToken { get; set; }

        public User LoggedInUser { get; private set; }

        public bool LoginDisabled { get; private set; }

        /// <summary>
        /// The stored user and token (AppUser, AzureAccessToken, AzureMobileUserId) become the
        /// signed-in user and the client's session. Nothing happens when either is missing.
        /// </summary>
        public Task SetLoggedInUser()
        {
            var user = _app.GetSetting(AppSettings.AppUser, (User)null);
            if (user == null || string.IsNullOrEmpty(AzureAccessToken))
            {
                return Task.CompletedTask;
            }

            _mobileClient.CurrentUser = new MobileServiceUser(_app.GetSetting<string>(AppSettings.AzureMobileUserId))
            {
                MobileServiceAuthenticationToken = AzureAccessToken
            };
            _mobileClient.IsLoggedIn = true;
            LoggedInUser = user;
            _app.CurrentUser = user;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The signed-in user's row (with the profile) from the backend, which also tells it the app's
        /// version and the link it was opened with. Offline, or with no user, the stored user stays.
        /// </summary>
        public async Task LoadAdditionalData()
        {
            if (LoggedInUser == null)
            {
                return;
            }

            var user = await _userRepository.GetLoggedInUser(OS.Android, _deviceInfoService.FullVersionDescription, _app.OpenUrl);
            if (user == null)
            {
                return;
            }

            LoggedInUser = user;
            _app.CurrentUser = user;
            _app.SetSetting(AppSettings.AppUser, user);
        }

        /// <summary>
        /// Caches the user's data; an auto-login skips the chat messages, an interactive one the
        /// cities.
        /// </summary>
        public Task LoginCompleted(bool isAutoLogin = false)
        {
            return _cacheService.CacheData(isAutoLogin);
        }

        public Task Login(LoginResult loginResult) => throw new NotImplementedException();

        public Task Login(MobileServiceUser mobileServiceUser) => throw new NotImplementedException();

        public Task Logout(string loadingMessage = null) => throw new NotImplementedException();

        public JObject FormatProviderAccessTokenAsJObject() => throw new NotImplementedException();

        public bool IsTokenGoingToExpire(string token, double delayInMinutes = 1) => throw new NotImplementedException();

        public Task<string> RefreshAzureAccessToken() => throw new NotImplementedException();

        public Task<string> CheckFacebookAccessToken() => throw new NotImplementedException();

        public Task ClearLocalDataAndSettings() => throw new NotImplementedException();

        public Task SetLastSeenDate() => throw new NotImplementedException();

        public Task<Survey> LaunchSurveyIfAny(bool checkIfOnMainView = true) => throw new NotImplementedException();
    }
}
