using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Hosts the browser login page. It turns the redirect carrying "#token=" into a LoginResult
    /// for MainLoginViewModel.
    /// </summary>
    public class WebLoginViewModel : ViewModel
    {
        #region fields

        private string _loginUrl;
        private string _currentUrl;
        #endregion

        #region ctor

        public WebLoginViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }
        #endregion

        #region props

        public string LoginUrl
        {
            get { return _loginUrl; }
            set
            {
                if (string.Equals(_loginUrl, value))
                {
                    return;
                }

                _loginUrl = value;
                OnPropertyChanged();
            }
        }

        public string CurrentUrl
        {
            get { return _currentUrl; }
            set
            {
                if (string.Equals(_currentUrl, value))
                {
                    return;
                }

                _currentUrl = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region event handlers

        protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Reacts only to a CurrentUrl that carries the token fragment. Other URL changes just
            // raise the event.
            if (propertyName == "CurrentUrl"
                && !string.IsNullOrEmpty(CurrentUrl)
                && CurrentUrl.Contains("#token="))
            {
                // The modal is closed before MainLoginViewModel is notified, so the login flow
                // that follows runs with the browser gone.
                await this.Navigation.PopModalAsync();
                this.Navigation.NotifyViewModel<MainLoginViewModel>(this, ViewModelNotificationType.LoginCompleted, GetWebLoginResult());
            }
        }
        #endregion

        public override void Init(object args)
        {
            var provider = args as string;
            if (!string.IsNullOrEmpty(provider))
            {
                // Any provider but Facebook, in any letter case, throws. A null or empty provider
                // leaves LoginUrl unset.
                if (provider.ToLowerInvariant() != "facebook")
                {
                    throw new NotImplementedException("Only Facebook auth is handled");
                }

                // TrimEnd avoids a double slash. "Facebook" gives ".../.auth/login/facebook".
                this.LoginUrl = $"{Mobile.App.BackendUrl.TrimEnd('/')}/.auth/login/{provider.ToLowerInvariant()}";
            }

            base.Init(args);
        }

        /// <summary>
        /// Returns null whenever the URL cannot be parsed or has no token.
        /// </summary>
        private Models.LoginResult GetWebLoginResult()
        {
            if (string.IsNullOrEmpty(this.CurrentUrl))
            {
                return null;
            }

            Uri uri;
            // The fragment is turned into a query so QueryParameters can read it:
            // "...done#token=abc" becomes "...done?token=abc".
            if (!Uri.TryCreate(this.CurrentUrl.Replace('#', '?'), UriKind.Absolute, out uri) || uri == null) 
            {
                return null;
            }

            Dictionary<string, string> queryParams = uri.QueryParameters();
            if (queryParams == null)
            {
                return null;
            }

            string encodedToken = null;
            if (queryParams.ContainsKey("token"))
            {
                encodedToken = queryParams["token"];
            }

            if (string.IsNullOrEmpty(encodedToken))
            {
                return null;
            }

            // The token value is URL-escaped JSON, so it is unescaped before deserializing.
            AzureAccessTokenResponse response = JsonConvert.DeserializeObject<AzureAccessTokenResponse>(Uri.UnescapeDataString(encodedToken));
            return new Models.LoginResult
            {
                AzureAccessToken = response.AccessToken,
                AzureUserId      = response.User.UserId,
                Provider         = LoginProvider.Facebook
            };
        }
    }
}
