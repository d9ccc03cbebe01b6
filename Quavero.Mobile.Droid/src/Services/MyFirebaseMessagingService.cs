/*
 * Receives Firebase Cloud Messaging messages, turns their data payload into a PushNotification and
 * decides how to present it. When no Forms App object exists, the message becomes a system
 * notification straight away. Otherwise the message is dropped unless a user is signed in and it
 * is addressed to that user or is public. An accepted message is either handled inside the visible
 * main activity through PushHelper, or shown as a system notification and also handled. The system
 * notification carries the notification as JSON for MainActivity, and a boot receiver in the same
 * file starts the service after a restart.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Support.V4.App;
using Android.Util;

using Quavero.DTO.Responses;
using Quavero.Mobile.Helpers;

using Firebase.Messaging;

using Newtonsoft.Json;

using NotificationManager = Android.App.NotificationManager;

namespace Quavero.Mobile.Droid.Services
{
    /// <summary>
    /// Implementation of Firebase Cloud Messaging
    /// This class extends FirebaseMessagingServices and is responsible for receiving notifications
    /// We can handle the notification and show them to the user or handle in a custom way.
    /// </summary>

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private const string TAG = "MyFirebaseMsgService";

        private App App => Xamarin.Forms.Application.Current as App;

        // Because this override is async void, it returns to Firebase at its first await.
        // Exceptions from any step, including the awaited PushHelper calls, end in the empty catch
        // below.
        public override async void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);
            Log.Debug(TAG, "Notification Message Body: " + message.MessageId);
            try
            {
                // When App is null this check passes, so messages are still shown without the
                // Forms application. It only drops messages when an App exists and nobody is
                // signed in.
                if (App != null && App.CurrentUser == null)
                {
                    // user not logged in
                    return;
                }
                var notification = CreateNotificationObjectFromMessage(message);

                if (App == null)
                {
                    CreateNotification(notification);
                }
                else
                {
                    Log.Info("PushHandlerBroadcastReceiver", "FCM Message Received!");
                    // A message without a "toId" key has a null ToId, so it only gets through here
                    // if it is marked public.
                    if (notification.ToId == App.CurrentUser.Id || notification.IsPublic)
                    {
                        // check if app main UI is shown
                        if (MainActivity.Instance != null && MainActivity.Instance.IsVisible)
                        {
                            // check if app is on foreground
                            if (await PushHelper.ShouldCreateLocalNotification(notification))
                            {
                                // PushHelper decides whether a foreground message also gets a
                                // local notification. In both branches the message is then handled
                                // inside the app.
                                PushHelper.CreateLocalNotification(notification);
                                // handle push notification in app
                                await PushHelper.HandlePushNotification(notification);
                            }
                            else
                            {
                                await PushHelper.HandlePushNotification(notification);
                            }
                        }
                        else
                        {
                            // app is in background
                            CreateNotification(notification);
                            // handle push notification in app
                            await PushHelper.HandlePushNotification(notification);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private PushNotification CreateNotificationObjectFromMessage(RemoteMessage remoteMessage)
        {
            // Reads the text from the "message" key and falls back to "msg" when that is missing
            // or empty. TryGetValue leaves every absent key as null, so missing fields become null
            // properties rather than errors.
            remoteMessage.Data.TryGetValue("message", out string message);
            if (string.IsNullOrEmpty(message))
            {
                remoteMessage.Data.TryGetValue("msg", out string msg);
                message = msg;
            }
            remoteMessage.Data.TryGetValue("attachmentLink", out string attachmentLink);
            remoteMessage.Data.TryGetValue("thumbnailLink", out string thumbnailLink);
            remoteMessage.Data.TryGetValue("type", out string type);
            remoteMessage.Data.TryGetValue("additionalData", out string additionalData);
            remoteMessage.Data.TryGetValue("toId", out string toId);
            return new PushNotification(message, type, additionalData)
            {
                AttachmentLink = attachmentLink,
                ThumbnailLink = thumbnailLink,
                ToId = toId
            };
        }

        private void CreateNotification(PushNotification notification)
        {
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;

            var intent = new Intent(this, typeof(MainActivity));
            // The whole notification is serialized to JSON, so MainActivity can rebuild it from
            // the "notification" extra when the user taps it.
            intent.PutExtra("notification", JsonConvert.SerializeObject(notification));

            string channelId = "ClubbableId";
            string channelName = "Clubbable";
            NotificationImportance importance = NotificationImportance.High;

            // Notification channels exist from API 26 on. Creating the channel again with the same
            // id on later calls does not add a second one.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {

                var notificationChannel = new NotificationChannel(channelId, channelName, importance);
                notificationManager.CreateNotificationChannel(notificationChannel);
            }

            // Request code 32 with UpdateCurrent and notification id 1 are fixed. A second message
            // therefore replaces both the shown notification and the extras of its pending intent:
            // after two messages only the latest is visible, and tapping it opens the latest.
            var notification =
                new NotificationCompat.Builder(this, channelId)
                    .SetContentIntent(PendingIntent.GetActivity(this, 32, intent, PendingIntentFlags.UpdateCurrent))
                    .SetSmallIcon(Resource.Drawable.ic_lg)
                    .SetLargeIcon(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, Resource.Drawable.icon))
                    .SetTicker(notification.Message)
                    .SetAutoCancel(true)
                    .SetContentTitle("Clubbable")
                    .SetPriority((int)NotificationPriority.Max)
                    .SetDefaults((int)NotificationDefaults.All)
                    .SetContentText(notification.Message)
                    .Build();
            notificationManager.Notify(1, notification);
        }

        // Builds a plain notification with id 0 and a one-shot pending intent, so it sits beside
        // the id 1 notification above instead of replacing it.
        private void SendNotification(string messageBody)
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            var pendingIntent = PendingIntent.GetActivity(this, 0, /* Request code */ intent, PendingIntentFlags.OneShot);

            var notificationBuilder =
                new Notification.Builder(this)
                    .SetContentTitle("FCM Message")
                    .SetSmallIcon(Resource.Drawable.ic_push_notification)
                    .SetLargeIcon(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, Resource.Drawable.icon))
                    .SetContentText(messageBody)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent);

            NotificationManager notificationManager = NotificationManager.FromContext(this);

            notificationManager.Notify(0, notificationBuilder.Build());
        }
    }

    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class OnBootBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Log.Debug("CLUBBABLE", "PN RECEIVED");

            // SetClass makes the intent explicit, so the messaging service is started regardless
            // of the action string.
            Intent startServiceIntent = new Intent("com.ai.quavero");
            startServiceIntent.SetClass(context, typeof(MyFirebaseMessagingService));
            context.StartService(startServiceIntent);
        }
    }
}
