// Stand-in for 003's PushService (Firebase Cloud Messaging: MyFirebaseIIDService gets the device's token and the app
// registers it with the backend): Register gives the device an installation id as Firebase would, keeps it in
// IApp.PushInstallationId and registers it with the backend. Notifications are on, as on a phone where the user has
// not turned them off, unless a caller turns them off.
using System;
using System.Threading.Tasks;
using Quavero.Mobile;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Host.Services
{
	public class PushService : IPushService
	{
		public bool AreNotificationsEnabled { get; set; } = true;

		public bool Register()
		{
			var app = Application.Current as IApp;
			if (string.IsNullOrWhiteSpace(app.PushInstallationId))
			{
				app.PushInstallationId = Guid.NewGuid().ToString("N");
			}
			Device.BeginInvokeOnMainThread(async () => await PushHelper.RegisterUserForPushAsync());
			return true;
		}

		public Task<bool> CheckPushNotificationSettingAsync()
		{
			return Task.FromResult(AreNotificationsEnabled);
		}
	}
}
