using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles AppNotUpdated. A tap ignores the payload and always calls OpenLink with the same
    /// key.
    /// </summary>
    public class AppNotUpdatedNotificationHandler : BasePushNotificationHandler
    {
        IDeviceInfoService deviceInfoService;

        public AppNotUpdatedNotificationHandler(IDeviceInfoService deviceInfoService,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService,
            IUserRepository userRepository)
                        : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this.deviceInfoService = deviceInfoService;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
            {
                PushNotificationType.AppNotUpdated

            };

        /// <summary>
        /// This override only delegates, so the event is logged and the receipt time stamped, but
        /// nothing is saved to the notification list.
        /// </summary>
        public override void Handle(PushNotification notification)
        {

            base.Handle(notification);
        }

        public async override Task NavigateToDetails(PushNotification notification)
        {
            // The notification argument is never read, so any payload opens the same link.
            deviceInfoService.OpenLink("OpenStore");
        }
    }
}
