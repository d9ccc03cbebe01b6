// Stand-in for 003's MyFirebaseMessagingService (Firebase Cloud Messaging hands the service a push's data payload) and
// for MainActivity.OnNewIntent (a tapped notification opens its page). Push delivery is not rebuilt: whoever delivers a
// push calls OnMessageReceived with the data payload as Firebase would. It does with it what the Android service does;
// a notification it would put in the system tray (the app asleep) is kept in Tray, and Tap opens a
// notification as MainActivity does when the user taps it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile;
using Quavero.Mobile.Helpers;
using Xamarin.Forms;

namespace Quavero.Host.Services
{
	public class MyFirebaseMessagingService
	{
		/// <summary>The notifications put in the system tray, newest last.</summary>
		public List<PushNotification> Tray { get; } = new List<PushNotification>();

		public Task OnMessageReceived(IDictionary<string, string> data)
		{
			return Device.InvokeOnMainThreadAsync(async () =>
			{
				var app = Application.Current as IApp;
				try
				{
					if (app != null && app.CurrentUser == null)
					{
						// user not logged in
						return;
					}
					var notification = CreateNotificationObjectFromMessage(data);

					if (app == null)
					{
						Tray.Add(notification);
					}
					else if (notification.ToId == app.CurrentUser.Id || notification.IsPublic)
					{
						// MainActivity.IsVisible: the app is in the foreground (between its resume and its sleep).
						if (app.IsVisible)
						{
							if (await PushHelper.ShouldCreateLocalNotification(notification))
							{
								PushHelper.CreateLocalNotification(notification);
							}
						}
						else
						{
							Tray.Add(notification);
						}
						await PushHelper.HandlePushNotification(notification);
					}
				}
				catch (Exception)
				{
				}
			});
		}

		/// <summary>The user taps a notification of the tray while the app runs.</summary>
		public Task Tap(PushNotification notification)
		{
			return Device.InvokeOnMainThreadAsync(() => PushHelper.NavigateToDetails(notification));
		}

		static PushNotification CreateNotificationObjectFromMessage(IDictionary<string, string> data)
		{
			data.TryGetValue("message", out var message);
			if (string.IsNullOrEmpty(message))
			{
				data.TryGetValue("msg", out message);
			}
			data.TryGetValue("attachmentLink", out var attachmentLink);
			data.TryGetValue("thumbnailLink", out var thumbnailLink);
			data.TryGetValue("type", out var type);
			data.TryGetValue("additionalData", out var additionalData);
			data.TryGetValue("toId", out var toId);
			return new PushNotification(message, type, additionalData)
			{
				AttachmentLink = attachmentLink,
				ThumbnailLink = thumbnailLink,
				ToId = toId
			};
		}
	}
}
