using Quavero.DTO.Responses;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Mobile.PushHandlers;
using Quavero.Res;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Notification list. Tapping an item passes it to the handler for its type.
	/// </summary>
	public class NotificationListViewModel : ListViewModel<PushNotification>
	{
		private readonly IEnumerable<IPushNotificationHandler> notificationHandlers;

		public NotificationListViewModel(
    		IPushNotificationRepository pushNotificationRepository,
    		IApp app,
    		IDialogsService dialogsService,
    		INavigationService navigationService,
			IInsightsService insightsService,
			IEnumerable<IPushNotificationHandler> notificationHandlers)
			: base(pushNotificationRepository, app, dialogsService, navigationService, insightsService)
		{
			Title = QuaveroRes.Notifications;
			Icon = "Notifications.png";
			this.notificationHandlers = notificationHandlers;
		}

		public override IMobileServiceTableQuery<PushNotification> Query
		{
			get
			{
				// Newest received notifications first.
				return base.Query
					.OrderByDescending(x => x.ReceivedDate);
			}
		}

		protected override async Task ItemTappedAsync(PushNotification item)
		{
			// The first handler whose CanHandle accepts the type wins, so registration order
			// decides any overlap. With no match, or no handlers, the tap does nothing.
			var notificationHandler = notificationHandlers?.FirstOrDefault(pushHandler => pushHandler.CanHandle(item.Type));

			if (notificationHandler != null)
				await notificationHandler.NavigateToDetails(item);
		}

		public override Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
		{
			// Remote data is never fetched for this list, whatever the caller passes. Only the
			// local store is read.
			return base.RefreshAsync(fetchRemoteData: false, showLoadingIndicator: showLoadingIndicator);
		}
	}
}
