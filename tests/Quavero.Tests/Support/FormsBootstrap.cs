using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quavero.Tests.Support
{
	// Lets Xamarin.Forms create applications and pages without a platform: a stand-in for the platform services
	// (main thread = calling thread, no timers, no drawing) and an empty set of system resources.
	public static class FormsBootstrap
	{
		public static void Init()
		{
			Device.PlatformServices = new PlatformServices();
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
		}

		class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		class PlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => false;
			public string RuntimePlatform => "Test";
			public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
			public void BeginInvokeOnMainThread(Action action) => action();
			public Ticker CreateTicker() => null;
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => input;
			public string GetMD5Hash(string input) => input;
			public Color GetNamedColor(string name) => Color.Default;
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
			public void OpenUriAction(Uri uri) { }
			public void QuitApplication() { }
			public void StartTimer(TimeSpan interval, Func<bool> callback) { }
		}
	}
}
