using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Marks a cached offer as no longer accepted when the server reports it unaccepted. Tapping
    /// opens nothing.
    /// </summary>
    public class OfferUnacceptedNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupRepository _groupRepository;

        public OfferUnacceptedNotificationHandler(
            IGroupRepository groupRepository,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService,
            IUserRepository userRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.OfferUnAccepted,
        };

        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                // AdditionalData holds the offer as JSON, and its GroupId locates the cached group
                // that contains the offer.
                var offer = JsonConvert.DeserializeObject<Offer>(notification.AdditionalData);
                if (offer != null)
                {
                    var @group = await _groupRepository.Get(offer.GroupId);
                    // A group missing from the cache leaves nothing to update. SingleOrDefault
                    // throws if two offers share the Id, and the catch below takes that.
                    var notificationOffer = group?.Offers.SingleOrDefault(x => x.Id == offer.Id);
                    if (notificationOffer != null)
                    {
                        notificationOffer.IsAccepted = false;
                        // The whole group is written back because the offer is stored inside it.
                        await _groupRepository.UpsertToCache(group);
                    }
                }
            }
            catch (Exception e)
            {
                this.insightsService?.ReportException(e, Severity.Information);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            await Task.Delay(0);
        }
    }
}
