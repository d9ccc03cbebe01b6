using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Authentication;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// The session: the signed-in user and the Mobile Apps client's token, kept in the settings so
    /// that a later start signs the user in again. A provider's token becomes the backend's token
    /// through IDataService.LoginAsync; the user itself is read from tables/User/me.
    /// </summary>
    public class LoginService : ILoginService
    {
        private readonly IApp _app;
        private readonly IQuaveroMobileServiceClient _mobileClient;
        private readonly IUserRepository _userRepository;
        private readonly ICacheService _cacheService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IDataService _dataService;
        private readonly INavigationService _navigationService;
        private readonly IDialogsService _dialogsService;
        private readonly IChatService _chatService;
        private readonly IFacebookService _facebookService;
        private readonly IGoogleAuthenticator _googleAuthenticator;
        private readonly ISurveyRepository _surveyRepository;

        public LoginService(IApp app, IQuaveroMobileServiceClient mobileClient, IUserRepository userRepository, ICacheService cacheService, IDeviceInfoService deviceInfoService,
            IDataService dataService, INavigationService navigationService, IDialogsService dialogsService, IChatService chatService, IFacebookService facebookService,
            IGoogleAuthenticator googleAuthenticator, ISurveyRepository surveyRepository)
        {
            _app = app;
            _mobileClient = mobileClient;
            _userRepository = userRepository;
            _cacheService = cacheService;
            _deviceInfoService = deviceInfoService;
            _dataService = dataService;
            _navigationService = navigationService;
            _dialogsService = dialogsService;
            _chatService = chatService;
            _facebookService = facebookService;
            _googleAuthenticator = googleAuthenticator;
            _surveyRepository = surveyRepository;
        }

        public string AzureAccessToken => _app.GetSetting<string>(AppSettings.AzureAccessToken);

        public LoginProvider LoginProvider => _app.GetSetting(AppSettings.AzureLoginProvider, LoginProvider.None);

        public string ProviderAccessToken
        {
            get { return _app.GetSetting<string>(AppSettings.ProviderAccessToken); }
            set { _app.SetSetting(AppSettings.ProviderAccessToken, value); }
        }

        public string IdToken { get; set; }

        public User LoggedInUser { get; private set; }

        public bool LoginDisabled { get; private set; }

        /// <summary>
        /// A web login brings the backend's token with it; any other brings the provider's token,
        /// which the backend exchanges for its own. A login the backend refuses (401) leaves no user;
        /// one it refuses with an app-level Logout message disables the login.
        /// </summary>
        public async Task Login(LoginResult loginResult)
        {
            LoginDisabled = false;
            _app.SetSetting(AppSettings.AzureLoginProvider, loginResult.Provider);
            _app.SetSetting(AppSettings.RefreshToken, loginResult.RefreshToken);
            ProviderAccessToken = loginResult.ProviderAccessToken;
            IdToken = loginResult.IdToken;

            if (!string.IsNullOrEmpty(loginResult.AzureAccessToken))
            {
                await Login(new MobileServiceUser(loginResult.AzureUserId) { MobileServiceAuthenticationToken = loginResult.AzureAccessToken });
                return;
            }

            MobileServiceUser user;
            try
            {
                user = await _dataService.LoginAsync(FormatProviderAccessTokenAsJObject());
            }
            catch (MobileServiceInvalidOperationException e) when (e.Response?.StatusCode == HttpStatusCode.Unauthorized)
            {
                LoginDisabled = ErrorMessageOf(e)?.ErrorType == ErrorMessageType.Logout;
                return;
            }

            await Login(user);
        }

        /// <summary>
        /// The backend's session becomes the client's and is stored; then the user is read.
        /// </summary>
        public async Task Login(MobileServiceUser mobileServiceUser)
        {
            SetSession(mobileServiceUser);
            var user = await _userRepository.GetLoggedInUser(OS.Android, _deviceInfoService.FullVersionDescription, _app.OpenUrl);
            if (user != null)
            {
                SetUser(user);
            }
        }

        /// <summary>
        /// The user unregisters from push, leaves Facebook, loses the local data and settings, and
        /// the app goes back to its start page, which for a guest who has not signed in is the
        /// guest main view (or the city selection).
        /// </summary>
        public async Task Logout(string loadingMessage = null)
        {
            if (loadingMessage != null)
            {
                _dialogsService.ShowLoading(loadingMessage);
            }

            await PushHelper.UnRegister();
            if (LoginProvider == LoginProvider.Facebook)
            {
                _facebookService.LogOut();
            }

            await ClearLocalDataAndSettings();
            _app.OnLoggedOut();
            await _app.SetStartPage();

            if (loadingMessage != null)
            {
                _dialogsService.HideLoading();
            }
        }

        /// <summary>
        /// The stored user and token (AppUser, AzureAccessToken, AzureMobileUserId) become the
        /// signed-in user and the client's session; a token about to expire is renewed first
        /// when it can be. Nothing happens when either is missing.
        /// </summary>
        public async Task SetLoggedInUser()
        {
            var user = _app.GetSetting(AppSettings.AppUser, (User)null);
            if (user == null || string.IsNullOrEmpty(AzureAccessToken))
            {
                return;
            }

            if (IsTokenGoingToExpire(AzureAccessToken))
            {
                try
                {
                    await RefreshAzureAccessToken();
                }
                catch (Exception)
                {
                    // Offline, or no provider token to sign in with again: the stored session stays.
                }
            }

            SetSession(new MobileServiceUser(_app.GetSetting<string>(AppSettings.AzureMobileUserId))
            {
                MobileServiceAuthenticationToken = AzureAccessToken
            });
            LoggedInUser = user;
            _app.CurrentUser = user;
        }

        /// <summary>
        /// The provider's token in the form the backend's login takes ({"access_token"}, with
        /// Google's "id_token" when there is one).
        /// </summary>
        public JObject FormatProviderAccessTokenAsJObject()
        {
            var token = new JObject { ["access_token"] = ProviderAccessToken };
            if (!string.IsNullOrEmpty(IdToken))
            {
                token["id_token"] = IdToken;
            }

            return token;
        }

        /// <summary>
        /// Reads the JWT's exp claim (seconds since 1970): true when it falls within the next
        /// delayInMinutes, or when the token has none.
        /// </summary>
        public bool IsTokenGoingToExpire(string token, double delayInMinutes = 1)
        {
            var parts = (token ?? string.Empty).Split('.');
            if (parts.Length != 3)
            {
                return true;
            }

            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload += new string('=', (4 - payload.Length % 4) % 4);
            var exp = (long?)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["exp"];
            return exp == null || DateTimeOffset.FromUnixTimeSeconds(exp.Value) <= DateTimeOffset.UtcNow.AddMinutes(delayInMinutes);
        }

        /// <summary>
        /// Signs in to the backend again with the provider's token (Google's renewed first with the
        /// stored refresh token, Facebook's checked), and stores the new session.
        /// </summary>
        public async Task<string> RefreshAzureAccessToken()
        {
            if (LoginProvider == LoginProvider.Google)
            {
                var google = await _googleAuthenticator.RefreshToken(_app.GetSetting<string>(AppSettings.RefreshToken));
                ProviderAccessToken = google?.AccessToken ?? ProviderAccessToken;
                IdToken = google?.IdToken ?? IdToken;
            }
            else if (LoginProvider == LoginProvider.Facebook)
            {
                ProviderAccessToken = await CheckFacebookAccessToken();
            }

            SetSession(await _dataService.LoginAsync(FormatProviderAccessTokenAsJObject()));
            return AzureAccessToken;
        }

        /// <summary>
        /// The Facebook token the app holds: the Facebook SDK is not on this side, so the stored
        /// one.
        /// </summary>
        public Task<string> CheckFacebookAccessToken()
        {
            return Task.FromResult(ProviderAccessToken);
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

            SetUser(user);
        }

        /// <summary>
        /// Leaves the chat hub, empties the local database (clubs, nights and cities stay) and
        /// forgets the session and the user.
        /// </summary>
        public async Task ClearLocalDataAndSettings()
        {
            _chatService.Disconnect();
            await _mobileClient.PurgeDatabaseAsync();

            foreach (var setting in new[] { AppSettings.AppUser, AppSettings.UserId, AppSettings.ProfileId, AppSettings.AzureAccessToken, AppSettings.AzureMobileUserId,
                AppSettings.ProviderAccessToken, AppSettings.RefreshToken, AppSettings.AzureLoginProvider, AppSettings.AppMode })
            {
                _app.RemoveSetting(setting);
            }

            _mobileClient.CurrentUser = null;
            _mobileClient.IsLoggedIn = false;
            IdToken = null;
            LoggedInUser = null;
            _app.CurrentUser = null;
            _app.AppMode = AppMode.GuestMode;
        }

        /// <summary>
        /// The profile has no last-seen field; the backend notes the user's visits on tables/User/me
        /// (LoadAdditionalData).
        /// </summary>
        public Task SetLastSeenDate()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Caches the user's data (an auto-login skips the chat messages, an interactive one the
        /// cities), opens a pending survey, then registers the device for push.
        /// </summary>
        public async Task LoginCompleted(bool isAutoLogin = false)
        {
            await _cacheService.CacheData(isAutoLogin);
            await LaunchSurveyIfAny();
            await PushHelper.RecommendEnablePushNotifications();
        }

        /// <summary>
        /// Opens the next survey the user has to answer, if any; with checkIfOnMainView only when the
        /// main view is showing.
        /// </summary>
        public async Task<Survey> LaunchSurveyIfAny(bool checkIfOnMainView = true)
        {
            var survey = await _surveyRepository.GetNextTodoSurvey();
            if (survey != null && (!checkIfOnMainView || _navigationService.IsRootPage))
            {
                await _navigationService.NavigateToSurvey(survey);
            }

            return survey;
        }

        private void SetSession(MobileServiceUser mobileServiceUser)
        {
            _mobileClient.CurrentUser = mobileServiceUser;
            _mobileClient.IsLoggedIn = true;
            _app.SetSetting(AppSettings.AzureAccessToken, mobileServiceUser.MobileServiceAuthenticationToken);
            _app.SetSetting(AppSettings.AzureMobileUserId, mobileServiceUser.UserId);
        }

        private void SetUser(User user)
        {
            LoggedInUser = user;
            _app.CurrentUser = user;
            _app.SetSetting(AppSettings.AppUser, user);
            _app.SetSetting(AppSettings.UserId, user.Id);
            _app.SetSetting(AppSettings.ProfileId, user.ProfileId);
        }

        private static ErrorMessage ErrorMessageOf(MobileServiceInvalidOperationException e)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorMessage>(e.Message);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
