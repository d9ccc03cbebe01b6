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
    /// Handles MissingPhoto. AdditionalData is a raw group id, not JSON.
    /// </summary>
    public class MissingPhotoNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupRepository _groupRepository;

        public MissingPhotoNotificationHandler(IGroupRepository groupRepository,
           IInsightsService insightsService,
          IPushNotificationRepository pushNotificationRepository, INavigationService navigationService, IUserRepository userRepository)
          : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.MissingPhoto
        };

        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                string groupId = notification.AdditionalData;
                // Uses only what the repository already holds. Invitations are not reloaded here.
                var group = await _groupRepository.Get(groupId);
                if (group?.Invitations != null && group.Invitations.Count > 0)
                {
                    // Only the first invitation flagged as missing a photo is used. With none, the
                    // tap does nothing.
                    var invitation = group.Invitations.FirstOrDefault(inv => inv.IsMissingPhoto);
                    if (invitation != null)
                    {
                        // Passes the invitee's profile and the group to the two view models named.
                        await navigationService.NavigateToAsync<EditNonUserProfileViewModel, GroupDetailsViewModel>(invitation.ToProfile, group);
                    }
                }
            }
        }
    }
}
