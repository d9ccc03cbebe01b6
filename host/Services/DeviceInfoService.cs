// Stand-in for 003's DeviceInfoService (the package's name and version from Android's PackageManager; the store page
// and the app's settings page opened by intents): the version is the shared app's assembly version, and pages and
// links open through Forms' OpenUri like any other link.
using System;
using Quavero.Mobile;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Host.Services
{
	public class DeviceInfoService : IDeviceInfoService
	{
		static readonly Version Version = typeof(App).Assembly.GetName().Version;

		public string VersionCode => Version.Build.ToString();

		public string VersionName => Version.ToString(2);

		public string PackageName => "com.ai.quavero";

		public string FullVersionDescription => $"{VersionName}.{VersionCode}";

		public void OpenLink(string link)
		{
			if (string.IsNullOrEmpty(link))
			{
				return;
			}
			// "OpenStore" is a keyword, not a URL: it opens this app's store page.
			if (link == "OpenStore")
			{
				Device.OpenUri(new Uri($"market://details?id={PackageName}"));
			}
			else
			{
				Device.OpenUri(new Uri(link));
			}
		}

		public void OpenSettingsPage()
		{
			Device.OpenUri(new Uri($"package:{PackageName}"));
		}
	}
}
