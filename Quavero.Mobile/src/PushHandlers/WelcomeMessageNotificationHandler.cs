using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Enums;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Stamps the current user with the time the welcome message arrived. No local notification is
    /// raised for this type.
    /// </summary>
    public class WelcomeMessageNotificationHandler : BasePushNotificationHandler
    {
        private readonly IUserRepository userRepository;

        public WelcomeMessageNotificationHandler(
            IUserRepository userRepository,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService)
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this.userRepository = userRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.UserWelcomeMessage,
        };

        public override bool ShouldCreateLocalNotification(PushNotification notification)
        {
            return false;
        }

        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                // The cast gives null if the current application is not App, and then the next
                // line throws into the catch. A missing CurrentUser ends the same way.
                App app = Application.Current as App;
                var currentUser = app.CurrentUser;
                currentUser.WelcomeNotificationTime = DateTimeOffset.UtcNow;
                // The user is saved both to app settings and through the repository, so both
                // copies carry the UTC time.
                app.SetSetting(AppSettings.AppUser, currentUser);
                await userRepository.UpdateAsync(currentUser);
            }
            catch (System.Exception e)
            {
                this.insightsService?.ReportException(e, Severity.Information);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            await Task.Delay(0);
        }
    }
}
