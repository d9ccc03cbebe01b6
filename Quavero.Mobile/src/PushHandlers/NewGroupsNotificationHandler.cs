using System;
using System.Collections.Generic;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using System.Threading.Tasks;
using Autofac;
using Quavero.DTO.Responses;
using IContainer = Autofac.IContainer;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles NewGroups pushes by opening the unseen groups screen; it keeps no copy of the
    /// payload.
    /// </summary>
    public class NewGroupsNotificationHandler : BasePushNotificationHandler
    {
        private readonly INavigationService navigationService;

        public NewGroupsNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService, 
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository) 
            : base(insightsService, pushNotificationRepository, navigationService,userRepository)
        {
            this.navigationService = navigationService;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.NewGroups
        };

        public override async Task NavigateToDetails(PushNotification notification)
        {
            // The payload is never read, yet a blank AdditionalData still stops navigation, so the
            // sender must put something in it.
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    await navigationService.NavigateToAsync<UnseenGroupsViewModel>();
                }
                catch (Exception e)
                {
                    // Navigation failures are reported and swallowed here, so nothing escapes from
                    // the tap.
                    insightsService.ReportException(e);
                }
            }
        }
    }
}
