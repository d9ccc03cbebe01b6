using System.Threading.Tasks;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Shared end of every login path: it finishes the service login, turns away failed or
    /// suspended accounts, then picks the app mode and main page.
    /// </summary>
    public class BaseLoginViewModel : ViewModel
    {
        #region fields

        protected readonly ILoginService _loginService;

        private bool _loginButtonVisible;

        #endregion

        #region ctor

        public BaseLoginViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ILoginService loginService)
            : base(app, dialogsService, navigationService, insightsService)
        {
            _loginService      = loginService;
            // The button starts hidden when the service reports login as disabled.
            LoginButtonVisible = !_loginService.LoginDisabled;
        }

        #endregion

        #region props

        public bool LoginButtonVisible
        {
            get { return _loginButtonVisible; }
            set
            {
                if (_loginButtonVisible == value)
                {
                    return;
                }

                _loginButtonVisible = value;
                OnPropertyChanged();
            }
        }
        #endregion

        protected async Task LoginCompleted(LoginResult result)
        {
            IsBusy = true;
            try
            {
                // The checks below read state that this call has just set, so they must stay after
                // it.
                await _loginService.Login(result).RetryOnException();
                // A disabled login only hides the button and stops; it does not log out.
                if (_loginService.LoginDisabled)
                {
                    LoginButtonVisible = false;
                    IsBusy             = false;
                    return;
                }

                if (App.CurrentUser == null)
                {
                    await DisplayAlertAndLogout(QuaveroRes.LoginError);
                    return;
                }

                // IsSuspended is text, not a flag. Any non-blank value blocks login and becomes
                // the alert body, unless the suspension is soft.
                if (!string.IsNullOrWhiteSpace(App.CurrentUser.Profile.IsSuspended) && !App.CurrentUser.Profile.IsSoftSuspended)
                {
                    await DisplayAlertAndLogout(App.CurrentUser.Profile.IsSuspended, QuaveroRes.YourAccountSuspended);
                    return;
                }

                // Only Facebook logins by promoters or hosts open promoter mode. Google logins
                // always land in guest mode.
                if (result.Provider == LoginProvider.Facebook && (App.CurrentUser.Profile.UserType == UserType.Promoter || App.CurrentUser.Profile.UserType == UserType.Host))
                {
                    App.AppMode = AppMode.PromoterMode;
                    App.SetSetting(AppSettings.AppMode, AppMode.PromoterMode);
                    Navigation.SetMainViewModel<PromoterMainViewModel>();
                }
                else
                {
                    App.AppMode = AppMode.GuestMode;
                    App.SetSetting(AppSettings.AppMode, AppMode.GuestMode);
                    Navigation.SetMainViewModel<GuestMainViewModel>();
                }

                // This runs after the main page is set, so the notification's details open on top
                // of it.
                if (App.LaunchingNotification != null)
                {
                    await PushHelper.HandlePushNotification(App.LaunchingNotification);
                    await PushHelper.NavigateToDetails(App.LaunchingNotification);
                }

                // Reached only when every check above passed.
                _loginService.LoginCompleted();
            }
            catch (TaskCanceledException)
            {
                // A cancelled login logs out with no alert.
                await _loginService.Logout();
            }
            catch (System.Exception e)
            {
                ReportError(e, QuaveroRes.LoginError, true);
                await DisplayAlertAndLogout(QuaveroRes.SystemsUnderMaintenance);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Clears the busy state and finishes logout before showing the alert. The message comes
        /// first and the title is optional.
        /// </summary>
        private async Task DisplayAlertAndLogout(string message, string title = null)
        {
            IsBusy = false;
            await _loginService.Logout();
            await Dialogs.AlertAsync(message, title);
        }
    }
}
