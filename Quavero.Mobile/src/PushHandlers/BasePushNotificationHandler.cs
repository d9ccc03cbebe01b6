using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using Quavero.Mobile.Enums;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Base for all handlers. Each subclass lists its types, and Handle logs the event and stamps
    /// the receipt time.
    /// </summary>
    public abstract class BasePushNotificationHandler : IPushNotificationHandler
    {
        protected readonly IInsightsService insightsService;
        protected readonly IPushNotificationRepository pushNotificationRepository;
        protected readonly INavigationService navigationService;
        protected readonly IUserRepository userRepository;

        protected INavigationService NavigationService => navigationService;

        public abstract IList<PushNotificationType> NotificationTypes { get; }

        public abstract Task NavigateToDetails(PushNotification notification);

        protected BasePushNotificationHandler(IInsightsService insightsService,
                                              IPushNotificationRepository pushNotificationRepository,
                                              INavigationService navigationService,
                                              IUserRepository userRepository)
        {
            this.insightsService = insightsService;
            this.pushNotificationRepository = pushNotificationRepository;
            this.navigationService = navigationService;
            this.userRepository = userRepository;
        }

        public bool CanHandle(PushNotificationType notificationType)
        {
            // Subclasses build a new list on every read. The null check keeps CanHandle false
            // rather than throwing.
            return NotificationTypes != null && NotificationTypes.Contains(notificationType);
        }

        /// <summary>
        /// This is async void, so callers cannot await it and overrides that call it continue at
        /// its first await. Errors are reported here, never rethrown.
        /// </summary>
        public virtual async void Handle(PushNotification notification)
        {
            try
            {
                var properties = new Dictionary<string, string>
                 {
                     { "Notification", JsonConvert.SerializeObject(notification) }
                 };

                // The event name carries the type, and the whole notification is attached as JSON.
                this.insightsService.TrackEvent($"PushNotif {notification.Type}", properties);
                await this.SaveReceivedPnDate();
            }
            catch (Exception ex)
            {
                this.insightsService.ReportException(ex);
            }
        }

        public virtual bool ShouldCreateLocalNotification(PushNotification notification)
        {
            return true;
        }

        /// <summary>
        /// Runs only when App is current and a user is signed in. The settings copy is written
        /// before the repository update.
        /// </summary>
        private async Task SaveReceivedPnDate()
        {
            var app = Application.Current as App;
            var currentUser = app?.CurrentUser;
            if (currentUser != null)
            {
                currentUser.WelcomeNotificationTime = DateTimeOffset.UtcNow;
                app.SetSetting(AppSettings.AppUser, currentUser);
                await this.userRepository.UpdateAsync(currentUser, true);
            }
        }

        /// <summary>
        /// A failed insert is reported, not thrown, and then the list refresh is skipped.
        /// </summary>
        protected async Task SaveNotification(PushNotification notification)
        {
            try
            {
                await pushNotificationRepository.InsertAsync(notification);
                this.navigationService.NotifyViewModel<NotificationListViewModel>(this, ViewModelNotificationType.LocalRefresh);
            }
            catch (Exception ex)
            {
                this.insightsService?.ReportException(ex);
            }
        }
    }
}
