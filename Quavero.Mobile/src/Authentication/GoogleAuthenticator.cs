using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;

namespace Quavero.Mobile.Authentication
{
    /// <summary>
    /// Google sign-in through Xamarin.Auth, plus token refresh against Google's token endpoint.
    /// </summary>
    public class GoogleAuthenticator : IGoogleAuthenticator
    {
        #region Fields

        TaskCompletionSource<GoogleAuthenticationResult> tcs;

        #endregion

        #region Public Methods

        public Task<GoogleAuthenticationResult> Authenticate()
        {
            // Only one sign-in waits at a time. A pending earlier call has its task cancelled
            // before a new one starts.
            if (tcs != null && !tcs.Task.IsCompleted)
            {
                tcs.SetCanceled();

                tcs = null;
            }

            tcs = new TaskCompletionSource<GoogleAuthenticationResult>();

            var authenticator = this.CreateAuthenticator();

            // On success all three tokens are read from Account.Properties. A missing key makes
            // the indexer throw inside this handler.
            authenticator.Completed += (s, ea) => {
                var authResult = new GoogleAuthenticationResult();
                authResult.IsAuthenticated = ea.IsAuthenticated;
                if (ea.IsAuthenticated)
                {
                    authResult.AccessToken = ea.Account.Properties["access_token"];
                    authResult.IdToken = ea.Account.Properties["id_token"];
                    authResult.RefreshToken = ea.Account.Properties["refresh_token"];
                }
                // TrySetResult, so a task that has already completed or been cancelled is left
                // unchanged instead of throwing.
                tcs?.TrySetResult(authResult); 
            };

            // Any error resolves the task with IsAuthenticated false instead of faulting it.
            authenticator.Error += (s, ea) => {
                var authResult = new GoogleAuthenticationResult();
                authResult.IsAuthenticated = false;
                tcs?.TrySetResult(authResult); 
            };

            AuthenticationState.Authenticator = authenticator;

            var presenter = new OAuthLoginPresenter();

            presenter.Login(authenticator);

            // Ends when Completed or Error fires, or is cancelled by a later Authenticate call.
            return tcs.Task;
        }

        /// <summary>
        /// Returns null on any exception. Otherwise the result keeps the given refresh token and
        /// IsAuthenticated stays false. Access and id tokens stay null when the response lacks
        /// them.
        /// </summary>
        public async Task<GoogleAuthenticationResult> RefreshToken(string refreshToken)
        {
            var clientId = Device.RuntimePlatform == Device.Android ? 
                Constants.GoogleLoginAndroidClientId : Constants.GoogleLoginIOSClientId;

            var parameters = new Dictionary<string, string>();
            parameters.Add("refresh_token", refreshToken);
            parameters.Add("client_id", clientId);
            // These three fields make up an OAuth 2.0 refresh-token request.
            parameters.Add("grant_type", "refresh_token");

            var authenticator = CreateAuthenticator();

            try
            {
                var accessTokenParameters = await authenticator.RequestAccessTokenAsync(parameters);
                var authResult = new GoogleAuthenticationResult();
                authResult.RefreshToken = refreshToken;

                if (accessTokenParameters.ContainsKey("access_token"))
                    authResult.AccessToken = accessTokenParameters["access_token"];

                if(accessTokenParameters.ContainsKey("id_token"))
                    authResult.IdToken = accessTokenParameters["id_token"];

                return authResult;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles Android and iOS only. On any other platform the Uri constructor receives null
        /// and throws.
        /// </summary>
        OAuth2Authenticator CreateAuthenticator()
        {
            string clientId = null;
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    clientId = Constants.GoogleLoginAndroidClientId;
                    break;
                case Device.iOS:
                    clientId = Constants.GoogleLoginIOSClientId;
                    break;
            }
           
            var scope = "email profile";
            var authorizeUrl = new Uri("https://accounts.google.com/o/oauth2/auth");
            var accessTokenUrl = new Uri("https://www.googleapis.com/oauth2/v4/token");
            var redirectUrl = new Uri(Device.RuntimePlatform == Device.Android ? Constants.GoogleLoginAndroidRedirectUrl
                                      : Device.RuntimePlatform == Device.iOS ? Constants.GoogleLoginIOSRedirectUrl : null);
            // No client secret is passed, and the final true selects Xamarin.Auth's native UI.
            var authenticator = new OAuth2Authenticator(clientId, null, scope, authorizeUrl, redirectUrl, accessTokenUrl,
                                                        null, true);
            authenticator.AllowCancel = true;
            return authenticator;
        }
        #endregion
    }
}
