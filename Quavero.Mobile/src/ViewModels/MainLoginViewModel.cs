using System.Windows.Input;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Login screen offering Facebook through the web or natively, Google, and in-app login. The
    /// Facebook results finish in LoginCompleted.
    /// </summary>
    public class MainLoginViewModel : BaseLoginViewModel
    {
        #region fields

        private readonly IFacebookAnalyticsService _facebookAnalyticsService;

        private bool   _useWebLogin;
        private bool   _isLoadingInitialData;
        private string _currentLoadingStep;
        private string _loginMessage;
        private bool   _shouldShowGoogleLogin;
        #endregion

        #region ctor

        public MainLoginViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ILoginService loginService
            , IFacebookAnalyticsService facebookAnalyticsService)
            : base(app, dialogsService, navigationService, insightsService, loginService)
        {
            _facebookAnalyticsService = facebookAnalyticsService;
            // Google login is shown unless Init receives an InitParam asking to hide it.
            ShouldShowGoogleLogin = true;
        }
        #endregion

        #region props

        public bool UseWebLogin
        {
            get { return _useWebLogin; }
            set
            {
                if (_useWebLogin == value)
                {
                    return;
                }

                _useWebLogin = value;
                OnPropertyChanged();
            }
        }

        public bool IsLoadingInitialData
        {
            get { return _isLoadingInitialData; }
            set
            {
                if (_isLoadingInitialData == value)
                {
                    return;
                }

                _isLoadingInitialData = value;
                OnPropertyChanged();
            }
        }

        public string CurrentLoadingStep
        {
            get { return _currentLoadingStep; }
            set
            {
                if (string.Equals(_currentLoadingStep, value))
                {
                    return;
                }

                _currentLoadingStep = value;
                OnPropertyChanged();
            }
        }

        public string LoginMessage
        {
            get { return _loginMessage; }
            set
            {
                if (string.Equals(_loginMessage, value))
                {
                    return;
                }

                _loginMessage = value;
                OnPropertyChanged();
            }
        }

        public bool ShouldShowGoogleLogin
        {
            get { return _shouldShowGoogleLogin; }
            set
            {
                if (_shouldShowGoogleLogin == value)
                {
                    return;
                }

                _shouldShowGoogleLogin = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region command handlers

        public ICommand WebLogin
        {
            get
            {
                // Each read returns a new command.
                return new RelayCommandWithArgsAsync<object>(async (args) =>
                {
                    // Empty or non-string args fall back to the Facebook provider, the only one
                    // WebLoginViewModel accepts.
                    if (string.IsNullOrEmpty(args as string))
                    {
                        args = QuaveroRes.FacebookProvider;
                    }

                    await Navigation.NavigateToModalAsync<WebLoginViewModel>(args);
                });
            }
        }

        public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            base.OnNavigationServiceNotification(sender, notificationType, args);
            if (notificationType == ViewModelNotificationType.LoginCompleted)
            {
                // WebLoginViewModel sends this notification with its parsed result. A non-null
                // argument of any other type makes the cast throw.
                await LoginCompleted((LoginResult) args);
            }
        }

        private ICommand _nativeLogin;

        public ICommand NativeLogin
        {
            get { return _nativeLogin; }
            set
            {
                if (Equals(_nativeLogin, value))
                {
                    return;
                }

                _nativeLogin = value;
                OnPropertyChanged();
            }
        }

        public ICommand AfterNativeLogin
        {
            get
            {
                return new RelayCommandWithArgsAsync<object>(async (args) =>
                {
                    // Arguments that are not a LoginResult reach LoginCompleted as null.
                    var result = args as LoginResult;
                    await LoginCompleted(result);
                });
            }
        }

        public ICommand DoNotWantFBLoginCommand
        {
            get
            {
                return new RelayCommandWithArgs<object>(async (args) =>
                {
                    // The event is logged before the dialog, so it is recorded whether or not the
                    // user reads the message.
                    _facebookAnalyticsService.LogEvent("NotFB");
                    // The second text is inserted into the first as its format argument.
                    await Dialogs.AlertAsync(string.Format(QuaveroRes.OnlySupportFBLogin, QuaveroRes.WeWillNotPostAnything));
                });
            }
        }

        public ICommand NativeLoginError
        {
            get
            {
                return new RelayCommandWithArgs<object>(args =>
                {
                    // Builds an exception when args carries none, so ReportError always has one to
                    // report.
                    var e = (args as System.Exception) ?? new System.Exception("Native FB login error, but exception is null...");
                    ReportError(e, QuaveroRes.LoginError, true);
                });
            }
        }

        public ICommand GoogleLoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.NavigateToAsync<GoogleLoginViewModel>();
                });
            }
        }

        public ICommand QuaveroLoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.NavigateToAsync<QuaveroLoginViewModel>();
                });
            }
        }
        #endregion

        public override void Init(object args)
        {
            // Args that are not an InitParam keep the defaults: no message and Google login shown.
            var loginParam = args as InitParam;
            if (loginParam != null)
            {
                this.LoginMessage = loginParam.LoginMessage;
                // A null ShouldHideGoogleLogin counts as false, so Google login stays visible.
                this.ShouldShowGoogleLogin = !loginParam.ShouldHideGoogleLogin.GetValueOrDefault();
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            //logout if we're going back to the login screen and there is a user
            if (App.CurrentUser != null)
            {
                _loginService.ClearLocalDataAndSettings();
            }
        }

        public class InitParam
        { 
            public string LoginMessage { get; set; }
            /// <summary>
            /// Null leaves Google login shown.
            /// </summary>
            public bool? ShouldHideGoogleLogin { get; set; }
        }
    }
}
