using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Newtonsoft.Json;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles NewEventPlan and TimeUntilEventStarted. AdditionalData is a JSON Group.
    /// </summary>
    public class GroupInvitationNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupRepository groupRepository;

        public GroupInvitationNotificationHandler(
            IGroupRepository groupRepository,
         INavigationService navigationService,
          IInsightsService insightsService,
         IPushNotificationRepository pushNotificationRepository,
          IUserRepository userRepository)
         : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this.groupRepository = groupRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.NewEventPlan, PushNotificationType.TimeUntilEventStarted
        };

        /// <summary>
        /// Not async, so the catch sees deserialization errors but not failures inside the
        /// unawaited UpsertToCache task.
        /// </summary>
        public override void Handle(PushNotification notification)
        {
            try
            {
                // Returns at the base's first await. The base reports its own errors.
                base.Handle(notification);
                var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                this.groupRepository.UpsertToCache(new Group[] { group });
            }
            catch (Exception ex)
            {
                this.insightsService?.ReportException(ex);
            }
        }

        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    var groupToParse = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                    string groupId = groupToParse.Id;
                    // Only the payload's Id is used. The stored copy is what opens, and an
                    // uncached group opens nothing.
                    var group = await groupRepository.Get(groupId);

                    if (group != null)
                    {
                        await navigationService.NavigateToAsync<GroupDetailsViewModel>(group);
                    }
                }
                catch (Exception ex)
                {
                    this.insightsService?.ReportException(ex);
                }
            }
        }
    }
}
