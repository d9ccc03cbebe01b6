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
using Newtonsoft.Json;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles NewOfferUnaccepted pushes, whose payload is a serialized Group, by opening that
    /// group's offers.
    /// </summary>
    public class NewOfferUnacceptedNotificationHandler : BasePushNotificationHandler
    {
        public NewOfferUnacceptedNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService, 
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository) 
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.NewOfferUnaccepted
        };

        public override async Task NavigateToDetails(PushNotification notification)
        {
            // Only null is rejected here; unlike the other handlers, a blank payload is passed on
            // to the deserializer.
            if (notification != null && CanHandle(notification.Type) && notification.AdditionalData != null)
            {
                try
                {
                    var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                    // The same group goes to both screens, the offers list on top and the group
                    // details beneath it.
                    await navigationService.NavigateToAsync<PromotersOffersViewModel, GroupDetailsViewModel>(group, group);
                }
                catch (Exception e)
                {
                    insightsService.ReportException(e);
                }
            }
        }
    }
}
