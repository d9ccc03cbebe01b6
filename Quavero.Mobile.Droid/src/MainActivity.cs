/*
 * Hosts the Xamarin.Forms app on Android. OnCreate styles the status bar, starts the third-party
 * libraries, builds the App with any push notification carried by the launch intent, gives it the
 * screen size and opening URL, and loads it. Later intents and activity results are parsed for a
 * push notification the same way and passed to PushHelper for navigation. Facebook login results
 * flow through a callback manager into two delegates that other code sets. Lifecycle overrides
 * keep a static Instance and a visibility flag current, and the back button first lets popups and
 * the current view models refuse to close.
 */
using System;
using System.Linq;
using System.Reflection;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile.Droid.Services;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Loggers;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Firebase;
using FFImageLoading.Config;
using FFImageLoading.Forms.Platform;
using Java.Lang;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Auth.Presenters.XamarinAndroid;
using Xamarin.Essentials;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppLinks;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Newtonsoft.Json;
using Rg.Plugins.Popup;
using Telerik.XamarinForms.Common.Android;
using Xamarians.CropImage.Droid;
using Plugin.CurrentActivity;
using Java.Interop;
using Exception = System.Exception;
using Permission = Android.Content.PM.Permission;

namespace Quavero.Mobile.Droid
{
    /// <summary>
    /// SingleTop sends an intent aimed at this activity, while it is already on top, to OnNewIntent
    /// instead of creating a new instance. Listing orientation and screen size changes keeps
    /// rotation from recreating the activity. The intent filter lets "clubbable" links open it,
    /// with the link arriving in Intent.Data.
    /// </summary>
    [Activity(
        Label = "Clubbable",
        Theme = "@style/AppTheme",
        Icon = "@drawable/icon",
        ConfigurationChanges =
            ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Portrait
    )]
    [IntentFilter(new[] {Intent.ActionView},
        Categories = new[] {Intent.CategoryDefault, Intent.CategoryBrowsable},
        DataScheme = "clubbable")]
    public class MainActivity : FormsAppCompatActivity
    {
        // These request codes are checked in OnRequestPermissionsResult. A result with either code
        // goes to PhoneContactsService while its Instance exists.
        public const int RequestReadContacts = 0;
        public const int RequestReadPhoneState = 1;

        // Reassigned in OnCreate and in every start, resume, pause and stop callback, so it tracks
        // the latest activity instance.
        public static MainActivity Instance { get; private set; }

        // Other code sets these before starting a Facebook login. Success passes only the access
        // token string. Both are invoked with ?., so a null delegate silently drops the outcome.
        internal Action<string> SetFacebookLoginResult;
        internal Action<Exception> SetFacebookLoginError;
        private ICallbackManager _fbCallbackManager;
        // True after OnStart or OnResume, false after OnPause or OnStop.
        internal bool IsVisible { get; set; }
        private IApp _app;
        // Resolved from the App's container on the first back press and cached after that.
        private INavigationService _navigation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Instance = this;

            // These must be assigned before base.OnCreate, which uses them to inflate the Forms
            // toolbar and tabs.
            ToolbarResource = Resource.Layout.toolbar;
            TabLayoutResource = Resource.Layout.tabs;

            base.OnCreate(savedInstanceState);

            // SetStatusBarColor needs API 21 or later, so the whole status bar setup is skipped on
            // older devices.
            if ((int) Build.VERSION.SdkInt >= 21)
            {
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility) SystemUiFlags.Visible;
                // Uses reflection to zero a private field of the Forms base activity. If the field
                // isn't found, GetField returns null and the ?. skips the write.
                typeof(FormsAppCompatActivity).GetField("_statusBarHeight", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(this, 0);
                Window.SetStatusBarColor(ExportedColors.ThemeColor.ToAndroid());
            }

            // Forms.Init runs inside this call, so it happens before App is constructed and loaded
            // below.
            InitializeThirdPartyLibraries(savedInstanceState);

            // Action sheets, alerts and confirm dialogs from UserDialogs all share one style.
            ActionSheetConfig.DefaultAndroidStyleId = Resource.Style.ActionSheet;
            AlertConfig.DefaultAndroidStyleId = Resource.Style.ActionSheet;
            ConfirmConfig.DefaultAndroidStyleId = Resource.Style.ActionSheet;

            // The notification is null when the activity was launched without a "notification"
            // extra.
            _app = new App(GetPushNotification(Intent));

            var width = Resources.DisplayMetrics.WidthPixels;
            var height = Resources.DisplayMetrics.HeightPixels;
            var density = Resources.DisplayMetrics.Density;

            // Converts pixels to density-independent units after subtracting half a pixel. For
            // example, 1080 px at density 3 gives (1080 - 0.5) / 3 ≈ 359.83.
            _app.ScreenWidth = (width - 0.5f) / density;
            _app.ScreenHeight = (height - 0.5f) / density;

            try
            {
                // Any exception thrown while loading the app is logged and swallowed, so OnCreate
                // still goes on to set the soft input mode and the open URL.
                LoadApplication(_app as Xamarin.Forms.Application);
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Error("LoadApplication", ex.ToString());
            }

            // The window resizes when the keyboard opens, rather than panning.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            // Holds the deep-link URI from the launching intent, or null for a plain launch.
            _app.OpenUrl = Intent.Data?.ToString();
        }

        private void InitializeThirdPartyLibraries(Bundle savedInstanceState)
        {
            // Reports analytics and crashes to App Center.
            AppCenter.Start("ios=<ios-app-secret>;" +
                            "android=<android-app-secret>",
                typeof(Analytics), typeof(Crashes));

            InitFacebook();

            CachedImageRenderer.Init(true);

            // Sends FFImageLoading's verbose logging, except performance logging, to
            // FFImageLoadingLogger.
            var config = new Configuration
            {
                VerboseLogging = true,
                VerbosePerformanceLogging = false,
                VerboseMemoryCacheLogging = true,
                VerboseLoadingCancelledLogging = true,
                Logger = new FFImageLoadingLogger()
            };

            FFImageLoading.ImageService.Instance.Initialize(config);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FirebaseApp.InitializeApp(this); //IMPORTANT - do not remove
            AndroidAppLinks.Init(this);
            Popup.Init(this, savedInstanceState);
            Telerik.XamarinForms.Common.Android.TelerikForms.Init();
            
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            AuthenticationConfiguration.Init(this, savedInstanceState);
            CropImageServiceAndroid.Initialize(this);
            CrossCurrentActivity.Current.Activity = this;
            // This is a direct cast, so a registered IPermissionService that isn't a
            // PermissionService throws InvalidCastException. It relies on Forms.Init having run
            // earlier in this method.
            CrossPermissions.Current = (PermissionService) DependencyService.Get<IPermissionService>();
            CurrentPlatform.Init();
        }

        // Contacts and phone-state results go to PhoneContactsService when it exists. They count
        // as granted only if the first result is Granted, so a null or empty array counts as
        // denied. All other codes, and those two when no PhoneContactsService instance exists, go
        // to PermissionService.Current.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (PhoneContactsService.Instance != null)
            {
                if (requestCode == RequestReadContacts || requestCode == RequestReadPhoneState)
                {
                    PhoneContactsService.Instance.OnRequestPermissionsResult(grantResults != null && grantResults.Length > 0 && grantResults[0] == Permission.Granted);
                    return;
                }
            }

            PermissionService.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        bool IsGooglePlayServicesInstalled()
        {
            // Only ConnectionResult.Success counts as installed; any other status code returns
            // false.
            var queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            return queryResult == global::Android.Gms.Common.ConnectionResult.Success;
        }

        // The SDK is initialized before the callback manager is created. LoginManager reports
        // through _fbCallbackManager, which OnActivityResult feeds. HandleCancel is left unset, so
        // a cancelled login calls neither delegate.
        private void InitFacebook()
        {
            FacebookSdk.SdkInitialize(this.ApplicationContext);
            _fbCallbackManager = CallbackManagerFactory.Create();
            var fbCallback = new FacebookCallback<LoginResult>
            {
                HandleSuccess = loginResult => SetFacebookLoginResult?.Invoke(loginResult.AccessToken.Token),
                HandleError = ex => SetFacebookLoginError?.Invoke(ex)
            };
            LoginManager.Instance.RegisterCallback(_fbCallbackManager, fbCallback);
        }

        // Reads the "notification" extra as JSON. Returns null when there are no extras, the key
        // is missing, or parsing throws; a failed parse is logged.
        private PushNotification GetPushNotification(Intent intent)
        {
            if (intent?.Extras == null)
            {
                return null;
            }

            try
            {
                var notificationStr = intent.Extras.GetString("notification");
                if (notificationStr != null)
                {
                    return JsonConvert.DeserializeObject<PushNotification>(notificationStr);
                }
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Error("GetPushNotification", ex.Message);
            }

            return null;
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only results for request code 32 are checked for a push notification payload in the
            // returned data.
            if (requestCode == 32)
            {
                var pushNotification = GetPushNotification(data);
                if (pushNotification != null)
                {
                    await PushHelper.NavigateToDetails(pushNotification);
                }
            }

            // Every activity result is forwarded, so a Facebook login started from this activity
            // can complete.
            _fbCallbackManager.OnActivityResult(requestCode, (int) resultCode, data);
        }

        // Under SingleTop, intents that reach the running activity arrive here. Only a push
        // notification payload is acted on.
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var pushNotification = GetPushNotification(intent);
            if (pushNotification != null)
            {
                await PushHelper.NavigateToDetails(pushNotification);    
            }
        }

        protected override void OnPause()
        {
            IsVisible = false;
            Instance = this;
            // OnPause and OnStop both log, so moving to the background normally records the
            // minimize event twice.
            LogMinimize();
            base.OnPause();
        }

        private void LogMinimize()
        {
            // Each step is null-conditional, so a missing page or container yields an empty title
            // or no event at all, rather than an exception.
            var currentPage = _app.MainPage?.Navigation?.NavigationStack?.LastOrDefault();
            var insights = _app.Container?.Resolve<IInsightsService>();
            insights?.TrackEvent($"Quavero App (Android) minimized in page: {currentPage?.Title}");
        }
        
        protected override void OnStop()
        {
            IsVisible = false;
            Instance = this;
            LogMinimize();
            base.OnStop();
        }
        
        protected override async void OnStart()
        {
            IsVisible = true;
            Instance = this;
            base.OnStart();
        }

        protected override void OnResume()
        {
            IsVisible = true;
            Instance = this;

            base.OnResume();
            // Runs on every resume, not only the first.
            StartupTimeMeasurement.Commit();
        }

        // The back press goes first to an open popup, which may consume it. Then the modal view
        // model and the current view model may each refuse through CanClose. Only if none objects
        // does the default back action run.
        public override async void OnBackPressed()
        {
            try
            {
                if (Popup.SendBackPressed())
                {
                    return;
                }

                if (_navigation == null)
                {
                    // Autofac's Resolve throws when no INavigationService is registered; the catch
                    // below reports that exception.
                    _navigation = _app.Container.Resolve<INavigationService>();
                }

                if (_navigation?.CurrentModalViewModel is ICanCancelClosing modalBackPress &&
                    !await modalBackPress.CanClose())
                {
                    return;
                }

                if (_navigation?.CurrentViewModel is ICanCancelClosing baseCanCancelClosing &&
                    !await baseCanCancelClosing.CanClose())
                {
                    return;
                }

                base.OnBackPressed();
            }
            catch (Exception ex)
            {
                // Exceptions are reported at low severity and swallowed, because an async void
                // method would otherwise crash the app.
                App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(ex, Quavero.Enum.Severity.Low);
            }
        }



    }

    /// <summary>
    /// Adapts the Java Facebook callback interface to C# delegates, skipping any delegate that is
    /// unset.
    /// </summary>
    class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object
    {
        public Action<TResult> HandleSuccess { get; set; }
        public Action HandleCancel { get; set; }
        public Action<FacebookException> HandleError { get; set; }

        public void OnCancel()
        {
            HandleCancel?.Invoke();
        }

        public void OnError(FacebookException error)
        {
            HandleError?.Invoke(error);
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // JavaCast converts the untyped Java result to TResult, which is LoginResult in
            // InitFacebook.
            HandleSuccess?.Invoke(result.JavaCast<TResult>());
        }
    }
}
