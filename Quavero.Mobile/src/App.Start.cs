using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Xamarin.Forms;

using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.EventArguments;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.PageLocator;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Rest;
using Quavero.Mobile.Services;
using Quavero.Mobile.Services.Implementations;
using Quavero.Mobile.ViewModels;

using Autofac;
using Microsoft.WindowsAzure.MobileServices;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Quavero.Mobile
{
    /// <summary>
    /// The app's state, its container and its start. The platform head creates it with the
    /// notification that launched it (or null), after registering its platform services in
    /// DependencyService; LoadingPage shows first and calls SetStartPage.
    /// </summary>
    public partial class App
    {
        #region private variables
        /// <summary>
        /// The local database file, the name the repositories open it by.
        /// </summary>
        private const string DatabaseName = "clubbable_db";

        /// <summary>
        /// Namespaces whose classes are registered by the interfaces they implement, one instance
        /// each for the app.
        /// </summary>
        private static readonly string[] ServiceNamespaces =
        {
            "Quavero.Mobile.Services",
            "Quavero.Mobile.Repositories",
            "Quavero.Mobile.Caching",
            "Quavero.Mobile.PushHandlers",
            "Quavero.Mobile.DataProcessors",
            "Quavero.Mobile.PageLocator",
            "Quavero.Mobile.Utils",
            "Quavero.Mobile.Authentication"
        };

        private City _currentCity;
        private Task _restServiceInitialization;
        #endregion

        #region public propeties

        /// <summary>
        /// The backend's address, used by the Mobile Apps client and the chat hub. The head sets it
        /// before it creates the app.
        /// </summary>
        public static string BackendUrl { get; set; } = "https://backend.example";

        /// <summary>
        /// The running app, or null before the head has created it.
        /// </summary>
        public static App CurrentApp => Current as App;

        public IContainer Container { get; private set; }

        public PushNotification LaunchingNotification { get; private set; }

        /// <summary>
        /// In memory only; the stored copy (AppSettings.AppUser) is written by whoever changes the
        /// user.
        /// </summary>
        public User CurrentUser { get; set; }

        public bool IsUserLogged => CurrentUser != null;

        /// <summary>
        /// Read from the settings on first use and stored on every change, so the next start
        /// finds the city.
        /// </summary>
        public City CurrentCity
        {
            get { return _currentCity ?? (_currentCity = this.GetSetting(AppSettings.CurrentCity, (City)null)); }
            set
            {
                _currentCity = value;
                this.SetSetting(AppSettings.CurrentCity, value);
            }
        }

        public AppMode AppMode { get; set; }

        public string PushInstallationId
        {
            get { return this.GetSetting<string>(AppSettings.PushInstallationId); }
            set { this.SetSetting(AppSettings.PushInstallationId, value); }
        }

        public bool AdminMode { get; set; }

        public bool IsVisible { get; set; }

        public bool IsOffline => !CrossConnectivity.Current.IsConnected;

        public string OpenUrl { get; set; }

        public bool IsCameraVisible { get; set; }

        public bool IsGalleryVisible { get; set; }

        public double ScreenWidth { get; set; }

        public double ScreenHeight { get; set; }

        /// <summary>
        /// Made on first use and kept in the settings, so it stays the same across starts.
        /// </summary>
        public string DeviceId
        {
            get
            {
                var deviceId = this.GetSetting<string>(AppSettings.DeviceId);
                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = Guid.NewGuid().ToString("N");
                    this.SetSetting(AppSettings.DeviceId, deviceId);
                }
                return deviceId;
            }
        }

        #endregion

        public event EventHandler<EventArgs> LoggedOut;

        public event EventHandler<PaymentAuthorizationArgs> PaymentAuthorization;

        /// <summary>
        /// The notification, when the app was opened by tapping one, is handled once the start
        /// page is shown.
        /// </summary>
        public App(PushNotification launchingNotification) : this()
        {
            LaunchingNotification = launchingNotification;
            AppMode = this.GetSetting(AppSettings.AppMode, AppMode.GuestMode);
            AdminMode = this.GetSetting(AppSettings.AdminMode, false);
            Container = BuildContainer();

            MainPage = Container.Resolve<IPageLocator>().ResolvePageAndViewModel(typeof(LoadingViewModel));
        }

        public void OnLoggedOut()
        {
            LoggedOut?.Invoke(this, EventArgs.Empty);
        }

        public void OnPaymentAuthorization(Uri uri)
        {
            PaymentAuthorization?.Invoke(this, new PaymentAuthorizationArgs { Uri = uri });
        }

        /// <summary>
        /// A stored signed-in user is signed in again from the stored session and gets the main
        /// view of the stored mode, then the launching notification opens. Otherwise a first
        /// start picks a city, and a stored city opens the guest main view; there the
        /// notification waits for a login (BaseLoginViewModel hands it over).
        /// </summary>
        public async Task SetStartPage()
        {
            await InitializeRESTService();
            var navigation = Container.Resolve<INavigationService>();

            if (this.GetSetting(AppSettings.AppUser, (User)null) == null)
            {
                if (CurrentCity == null)
                    navigation.SetMainViewModel<InitialCitySelectionViewModel>();
                else
                    navigation.SetMainViewModel<NonLoggedGuestMainViewModel>();
                return;
            }

            var loginService = Container.Resolve<ILoginService>();
            try
            {
                await loginService.SetLoggedInUser();
                await loginService.LoadAdditionalData();
            }
            catch (Exception ex)
            {
                // Offline or the backend is down: the stored user carries on with the local data.
                Container.Resolve<IInsightsService>().ReportException(ex, Severity.Low);
            }

            AppMode = this.GetSetting(AppSettings.AppMode, AppMode.GuestMode);
            if (AppMode == AppMode.PromoterMode)
                navigation.SetMainViewModel<PromoterMainViewModel>();
            else
                navigation.SetMainViewModel<GuestMainViewModel>();

            if (LaunchingNotification != null)
            {
                await PushHelper.HandlePushNotification(LaunchingNotification);
                await PushHelper.NavigateToDetails(LaunchingNotification);
            }

            try
            {
                await loginService.LoginCompleted(isAutoLogin: true);
            }
            catch (Exception ex)
            {
                Container.Resolve<IInsightsService>().ReportException(ex, Severity.Low);
            }
        }

        /// <summary>
        /// The welcome push, sent to the signed-in user through the backend; nothing without one.
        /// </summary>
        public async Task SendWelcomeNotification()
        {
            if (CurrentUser == null)
                return;

            await PushHelper.SendTestPushNotification(new PushNotification { Type = PushNotificationType.UserWelcomeMessage, ToId = CurrentUser.Id }, CurrentUser);
        }

        /// <summary>
        /// Sets the REST service and opens the local database, once; the start and SetStartPage
        /// both wait for it, so no repository is used before it is ready.
        /// </summary>
        private Task InitializeRESTService()
        {
            if (_restServiceInitialization == null)
            {
                RestService = new QuaveroRestService(BackendUrl);
                _restServiceInitialization = Container.Resolve<IQuaveroMobileServiceClient>()
                    .InitLocalDatabaseAsync(DatabaseName, Container.Resolve<IInsightsService>());
            }
            return _restServiceInitialization;
        }

        /// <summary>
        /// Back online: chat messages and media queued while offline are sent.
        /// </summary>
        private async void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (!e.IsConnected)
                return;

            await Container.Resolve<IMediaRepository>().PushAsync();
            await Container.Resolve<IChatMessageRepository>().PushAsync();
        }

        #region container
        /// <summary>
        /// Services, repositories, cachers, push handlers and the rest by their interfaces, one
        /// each; view models by their own type, a new one each time. The platform services come
        /// from the head through DependencyService, unless the shared code has its own.
        /// </summary>
        private IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            var assembly = typeof(App).GetTypeInfo().Assembly;

            builder.RegisterInstance(this).As<IApp>();
            builder.Register(c => Current.AppLinks).As<IAppLinks>();

            builder.RegisterInstance(new QuaveroMobileServiceClient(BackendUrl, BackendUrl))
                .As<IQuaveroMobileServiceClient>()
                .As<IMobileServiceClient>();

            builder.RegisterAssemblyTypes(assembly)
                .Where(t => t.Namespace != null && ServiceNamespaces.Any(n => t.Namespace == n || t.Namespace.StartsWith(n + ".")))
                .Where(t => t != typeof(QuaveroMobileServiceClient) && t != typeof(CustomMobileServiceSQLiteStore))
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterAssemblyTypes(assembly)
                .Where(t => t.IsSubclassOf(typeof(ViewModel)))
                .AsSelf();

            // The platform services (toast, push, device info, permissions, files...) come from the
            // head through DependencyService, as MainActivity takes its permission service; a class of
            // the shared code comes first.
            var getPlatformService = typeof(DependencyService).GetRuntimeMethod(nameof(DependencyService.Get), new[] { typeof(DependencyFetchTarget) });
            foreach (var service in assembly.DefinedTypes.Where(t => t.IsInterface && t.Namespace == typeof(IToastService).Namespace))
            {
                var get = getPlatformService.MakeGenericMethod(service.AsType());
                builder.Register(c => get.Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }))
                    .As(service.AsType())
                    .PreserveExistingDefaults();
            }

            return builder.Build();
        }
        #endregion
    }
}
