using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Enum;
using Quavero.Mobile.Authentication;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Signs in with Google and hands the tokens to the shared login flow.
    /// </summary>
    public class GoogleLoginViewModel : BaseLoginViewModel
    {
        #region fields

        private readonly IGoogleAuthenticator googleAuthenticator;

        #endregion

        #region ctor

        public GoogleLoginViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ILoginService loginService
            , IGoogleAuthenticator googleAuthenticator)
            : base(app, dialogsService, navigationService, insightsService, loginService)
        {
            this.googleAuthenticator = googleAuthenticator;
        }

        #endregion

        #region command handlers

        public ICommand GoogleLoginCommand
        {
            get
            {
                // A new command is built each time the property is read.
                return new Command(async () =>
                {
                    GoogleAuthenticationResult result = null;
                    try
                    {
                        result = await googleAuthenticator.Authenticate();
                    }
                    catch (TaskCanceledException)
                    {
                        // Cancelling the Google prompt ends the command silently.
                        return;
                    }

                    // A null or unauthenticated result does nothing. The Google provider always
                    // sends the user to guest mode in LoginCompleted.
                    if (result != null && result.IsAuthenticated)
                    {
                        await LoginCompleted(new LoginResult { ProviderAccessToken = result.AccessToken, IdToken = result.IdToken, Provider = LoginProvider.Google, RefreshToken = result.RefreshToken });
                    }
                });
            }
        }

        #endregion
    }
}
