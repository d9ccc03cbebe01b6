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
    /// Handles MembershipCreated only by caching. No screen opens on tap.
    /// </summary>
    public class MembershipCreatedNotificationHandler : BasePushNotificationHandler
    {
        private IMembershipRepository _membershipRepository;
        private IApp _app;

        public MembershipCreatedNotificationHandler(IApp app,
            INavigationService navigationService,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            IMembershipRepository membershipRepository,
            IUserRepository userRepository)
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _membershipRepository = membershipRepository;
            _app = app;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
            {
                PushNotificationType.MembershipCreated
            };

        public override bool ShouldCreateLocalNotification(PushNotification notification)
        {
            return true;
        }

        /// <summary>
        /// The base is skipped, so there is no event and no receipt stamp. AdditionalData must be
        /// JSON Membership; a payload that cannot be read is reported.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            try
            {
                var membership = JsonConvert.DeserializeObject<Membership>(notification.AdditionalData);
                await _membershipRepository.UpsertToCache(new Membership[] { membership });
            }
            catch (System.Exception ex)
            {
                insightsService?.ReportException(ex, Severity.Information);
            }
        }

        /// <summary>
        /// Completes at once, so a tap has no effect.
        /// </summary>
        public override Task NavigateToDetails(PushNotification notification)
        {
            return Task.FromResult(true);
        }
    }
}
