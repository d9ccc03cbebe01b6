using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles both AddedToFriends and ReInvitedToEvent. AdditionalData is the other user's raw id,
    /// not JSON.
    /// </summary>
    public class AddedToFriendsNotificationHandler : BasePushNotificationHandler
    {
        private readonly IUserRepository userRepository;

        public AddedToFriendsNotificationHandler(
           IUserRepository userRepository,
           INavigationService navigationService,
            IInsightsService insightsService,
           IPushNotificationRepository pushNotificationRepository)
           : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this.userRepository = userRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.AddedToFriends, PushNotificationType.ReInvitedToEvent
        };

        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                string friendId = notification.AdditionalData;

                // The count decides GetAll's second argument: it is true only when no stored user
                // has this id.
                var count = await this.userRepository.Count(user => user.Id == friendId);
                var friends = await this.userRepository.GetAll(user => user.Id == friendId, count == 0);

                // An empty but non-null list still navigates, passing null from FirstOrDefault.
                if (friends != null)
                    await navigationService.NavigateToAsync<UserProfileDetailsViewModel>(friends.FirstOrDefault());
            }
        }
    }
}
