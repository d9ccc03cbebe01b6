using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Opens the referred user's profile when an approved-referral notification is tapped. On
    /// receipt, only the base handling runs.
    /// </summary>
    public class UserReferralNotificationHandler : BasePushNotificationHandler
    {
        public UserReferralNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
           
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.UserReferralApproved,
        };

        public override async void Handle (PushNotification notification)
        {
            base.Handle(notification);
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            // Null or blank data, a type this handler does not list, or a null deserialized user
            // all leave the screen unchanged.
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                var user = JsonConvert.DeserializeObject<User>(notification.AdditionalData);
                if (user != null)
                    await NavigationService.NavigateToAsync<UserProfileDetailsViewModel>(user);
            }
        }
    }
}
