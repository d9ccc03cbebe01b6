// Does what the Android head's MainActivity.OnCreate does (Quavero.Mobile.Droid/src/MainActivity.cs), and no more,
// on this machine: App Center, Forms' platform part and the platform services the head registers, the app with the
// notification that launched it, the screen size in dp, loading the application and the link it was opened with;
// then, as the activity's start does, SendStart and the first page appearing. Pages that replace the main page
// appear as the Android platform makes them appear.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Quavero.DTO.Responses;
using Quavero.Host.Platform;
using Quavero.Host.Services;
using Quavero.Mobile;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;

namespace Quavero.Host
{
	public static class HostApp
	{
		static MainThread mainThread;

		/// <summary>The app's data folder: $QUAVERO_DATA_DIR, else &lt;LocalApplicationData&gt;/Quavero, where the settings are kept too.</summary>
		public static string DataFolder => Environment.GetEnvironmentVariable("QUAVERO_DATA_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quavero");

		/// <summary>
		/// Starts the app against the backend at backendUrl, as Android starts it from a tap on its icon (notification
		/// null), on a notification or on a link (openUrl). dataDir, when given, becomes $QUAVERO_DATA_DIR; the data folder
		/// becomes the personal folder. Returns once the app shows its start page, the first main page after the loading
		/// page; throws if the start fails.
		/// </summary>
		public static async Task<App> StartAsync(string backendUrl, PushNotification notification = null, string dataDir = null, string openUrl = null)
		{
			if (dataDir != null)
				Environment.SetEnvironmentVariable("QUAVERO_DATA_DIR", dataDir);
			// Android gives each app its own files folder as its personal folder, where the local database goes: here
			// the data folder (.NET reads the personal folder from $XDG_DOCUMENTS_DIR on Linux).
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataFolder);

			// A new process: the previous app's main thread stops.
			mainThread?.Stop();
			mainThread = new MainThread();

			var started = new TaskCompletionSource<App>(TaskCreationOptions.RunContinuationsAsynchronously);
			Action<Exception> failed = e => started.TrySetException(e);
			mainThread.UnhandledException += failed;
			mainThread.Post(() =>
			{
				InitializeThirdPartyLibraries();

				App.BackendUrl = backendUrl;
				var app = new App(notification);

				// Pixels to density-independent units, as MainActivity converts them.
				app.ScreenWidth = (HostDeviceInfo.WidthPixels - 0.5f) / HostDeviceInfo.Density;
				app.ScreenHeight = (HostDeviceInfo.HeightPixels - 0.5f) / HostDeviceInfo.Density;

				LoadApplication(app, started);

				Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
				app.OpenUrl = openUrl;

				// The activity starts: the app's start, then its page is attached and appears.
				app.SendStart();
				app.MainPage.SendAppearing();
			});

			try
			{
				return await started.Task.WaitAsync(TimeSpan.FromSeconds(60));
			}
			finally
			{
				mainThread.UnhandledException -= failed;
			}
		}

		/// <summary>
		/// The main page's tree as it is shown: each page with its title and view model, the drawer, the navigation
		/// stack, the tabs and the modal pages.
		/// </summary>
		public static string DescribeNavigationStack(Application app)
		{
			var text = new StringBuilder();
			Describe(app.MainPage, "", null, 0, text);
			foreach (var modal in app.MainPage.Navigation.ModalStack)
				Describe(modal, "modal: ", null, 0, text);
			return text.ToString();
		}

		static void Describe(Page page, string label, object parentContext, int depth, StringBuilder text)
		{
			if (page == null)
				return;
			text.Append(' ', depth * 2).Append(label).Append(page.GetType().Name);
			if (!string.IsNullOrEmpty(page.Title))
				text.Append(" \"").Append(page.Title).Append('"');
			if (page.BindingContext != null && page.BindingContext != parentContext)
				text.Append(" (").Append(page.BindingContext.GetType().Name).Append(')');
			text.AppendLine();

			switch (page)
			{
				case FlyoutPage flyout:
					Describe(flyout.Flyout, "drawer: ", page.BindingContext, depth + 1, text);
					Describe(flyout.Detail, "", page.BindingContext, depth + 1, text);
					break;
				case NavigationPage navigation:
					foreach (var child in navigation.Navigation.NavigationStack)
						Describe(child, "", page.BindingContext, depth + 1, text);
					break;
				case Xamarin.Forms.TabbedPage tabs:
					foreach (var child in tabs.Children)
						Describe(child, "tab: ", page.BindingContext, depth + 1, text);
					break;
			}
		}

		static void InitializeThirdPartyLibraries()
		{
			AppCenter.Start("ios=<ios-app-secret>;" +
							"android=<android-app-secret>",
				typeof(Analytics), typeof(Crashes));

			// Forms.Init: the platform's services, device and resources.
			Device.PlatformServices = new HostPlatformServices(mainThread);
			Device.Info = new HostDeviceInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, HostSystemResourcesProvider>();

			// The head's platform services, which the app's container takes from DependencyService.
			DependencyService.Register<IToastService, ToastService>();
			DependencyService.Register<IPushService, PushService>();
			DependencyService.Register<IPhoneContactsService, PhoneContactsService>();
			DependencyService.Register<IDeviceInfoService, DeviceInfoService>();
			DependencyService.Register<IPermissionService, PermissionService>();
			DependencyService.Register<IFileService, FileService>();
			DependencyService.Register<IAppStoreService, AppStoreService>();
			DependencyService.Register<IMediaPickerService, MediaPickerService>();
			DependencyService.Register<ICropImage, CropImageService>();

			CrossPermissions.Current = (PermissionService)DependencyService.Get<IPermissionService>();
		}

		/// <summary>
		/// FormsAppCompatActivity.LoadApplication: the app becomes the current one and its main page is shown; a new
		/// main page appears in place of the old. The first main page after the loading page is the start page.
		/// </summary>
		static void LoadApplication(App app, TaskCompletionSource<App> started)
		{
			Application.Current = app;
			((IApplicationController)app).SetAppIndexingProvider(new HostAppLinks());
			var shown = app.MainPage;
			app.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName != nameof(Application.MainPage) || app.MainPage == shown)
					return;
				shown?.SendDisappearing();
				shown = app.MainPage;
				HostPageLifecycle.Shown(shown);
				started.TrySetResult(app);
			};
		}
	}
}
