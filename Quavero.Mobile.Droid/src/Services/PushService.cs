/*
 * Connects the shared push interface to Android. Registration goes through MyFirebaseIIDService on
 * the UI thread, unregistration calls it directly, and the notification setting comes from
 * NotificationManagerCompat.
 */
using System;
using System.Threading.Tasks;

using Android.Graphics;
using Android.Support.V4.App;
using Android.Util;

using Quavero.Mobile.Services;

using Java.Net;

namespace Quavero.Mobile.Droid.Services
{
    public class PushService : IPushService
    {
        public bool Register()
        {
            try
            {
                // Perform registration (preferably after checking play services are available)            
                MainActivity.Instance.RunOnUiThread(() => MyFirebaseIIDService.Register());
                // True means the call was run or queued on the UI thread. A null
                // MainActivity.Instance ends in the general catch below.
                return true;
            }
            catch (MalformedURLException malformedURLEx)
            {
                Log.Error("ConfigurePush", "There was an error creating the Mobile Service. Verify the URL", "Error");
                App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(malformedURLEx);
            }
            catch (Exception ex)
            {
                Log.Error("ConfigurePush", "Error: " + ex.Message);
                // Errors are still logged, but they are not reported on emulators.
                if (!new PlatformSpecific().CheckIfSimulator())
                {
                    App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(ex);
                }
            }
            return false;
        }

        public void UnRegister()
        {
            MyFirebaseIIDService.Unregister();
        }

        public Task<bool> CheckPushNotificationSettingAsync()
        {
            var manager = NotificationManagerCompat.From(Android.App.Application.Context);
            // The check is synchronous and is only wrapped in a completed task.
            return Task.FromResult(manager.AreNotificationsEnabled());
        }

    }
}
