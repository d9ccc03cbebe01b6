using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Reacts to a table promoter allocation by asking the event list to resync; tapping the
    /// notification opens nothing.
    /// </summary>
    public class TablePromoterAllocationNotificationHandler : BasePushNotificationHandler
    {
        public TablePromoterAllocationNotificationHandler(
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService,
            IUserRepository userRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.TablePromoterAllocation,
        };

        public override async void Handle(PushNotification notification)
        {
            try
            {
                // Base handling runs first, then MyEventsViewModel is told to resync.
                base.Handle(notification);
                NavigationService.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.ReSync, null);
            }
            catch (System.Exception e)
            {
                // Any failure is only reported at information level and is never rethrown.
                insightsService?.ReportException(e, Severity.Information);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
        }
    }
}
