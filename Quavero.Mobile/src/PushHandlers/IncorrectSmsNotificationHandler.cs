using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles IncorrectMobileNumber. AdditionalData is a raw profile id.
    /// </summary>
    public class IncorrectSmsNotificationHandler : BasePushNotificationHandler
    {
        private readonly IUserProfileRepository userProfileRepository;

        public IncorrectSmsNotificationHandler(
           IUserProfileRepository userProfileRepository,
           INavigationService navigationService,
            IInsightsService insightsService,
           IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository)
           : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this.userProfileRepository = userProfileRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.IncorrectMobileNumber
        };

        /// <summary>
        /// Handle is not overridden, so the base logs and stamps the receipt time but saves nothing
        /// to the notification list.
        /// </summary>
        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                string profileId = notification.AdditionalData;
                var profile = await userProfileRepository.Get(profileId);
                // An unknown id opens nothing.
                if (profile != null)
                {
                    await navigationService.NavigateToAsync<UserProfileDetailsViewModel>(profile);
                }
            }
        }
    }
}
