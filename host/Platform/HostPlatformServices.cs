// Stand-in for Xamarin.Forms' Android platform services (Xamarin.Forms.Platform.Android, set up by Forms.Init in
// MainActivity): the main thread, timers, the animation ticker, named font sizes, streams from the web, the app's
// own storage and opening links. Nothing is drawn, so native sizes are zero. A link the app opens is written to
// the output and kept in LastOpenedUri, as there is no browser or maps app.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quavero.Host.Platform
{
	public class HostPlatformServices : IPlatformServices
	{
		static readonly HttpClient Http = new HttpClient();
		readonly MainThread _mainThread;

		public HostPlatformServices(MainThread mainThread)
		{
			_mainThread = mainThread;
		}

		public Uri LastOpenedUri { get; private set; }

		public bool IsInvokeRequired => !_mainThread.IsCurrent;

		public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(action);

		public Ticker CreateTicker() => new HostTicker(_mainThread);

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input)
		{
			using (var md5 = MD5.Create())
			{
				var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
				var text = new StringBuilder(hash.Length * 2);
				foreach (var b in hash)
					text.Append(b.ToString("x2"));
				return text.ToString();
			}
		}

		public string GetMD5Hash(string input) => GetHash(input);

		public Color GetNamedColor(string name) => Color.Default;

		// Android's sizes, in sp.
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Caption: return 12;
				default: return 14;
			}
		}

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await Http.GetAsync(uri, cancellationToken);
			if (!response.IsSuccessStatusCode)
				return null;
			return await response.Content.ReadAsStreamAsync();
		}

		public IIsolatedStorageFile GetUserStoreForApplication() => new HostIsolatedStorageFile(Path.Combine(HostApp.DataFolder, "IsolatedStorage"));

		public void OpenUriAction(Uri uri)
		{
			LastOpenedUri = uri;
			Console.WriteLine("Opened " + uri);
		}

		public void QuitApplication()
		{
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => _mainThread.Post(() =>
			{
				if (!callback())
					timer.Dispose();
			}), null, interval, interval);
		}

		// Animations advance about 60 times a second, on the main thread.
		class HostTicker : Ticker
		{
			readonly MainThread _mainThread;
			Timer _timer;

			public HostTicker(MainThread mainThread)
			{
				_mainThread = mainThread;
			}

			protected override void EnableTimer()
			{
				_timer = new Timer(_ => _mainThread.Post(() => SendSignals()), null, 16, 16);
			}

			protected override void DisableTimer()
			{
				_timer?.Dispose();
				_timer = null;
			}
		}
	}
}
