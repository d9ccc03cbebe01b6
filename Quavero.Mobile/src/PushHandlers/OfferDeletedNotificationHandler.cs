using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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
    /// Replaces the cached group with the copy sent after one of its offers was deleted, and opens
    /// that group on tap.
    /// </summary>
    public class OfferDeletedNotificationHandler : BasePushNotificationHandler

    {
        private readonly IGroupRepository _groupRepository;
        private readonly IOfferRepository _offerRepository;

        public OfferDeletedNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService,
            IGroupRepository groupRepository,
            IOfferRepository offerRepository,
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
            _offerRepository = offerRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.OfferDeleted,
        };

        public override void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                // The payload is a whole group, not an offer, so the upsert overwrites the cached
                // group with the server copy.
                var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                // Not awaited, so Handle returns before the cache write completes.
                _groupRepository.UpsertToCache(group);
            }
            catch (Exception e)
            {

                insightsService?.ReportException(e, Severity.Information);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    // Only the Id is taken from the payload. Details open on the cached group, and
                    // nothing happens if that group is absent.
                    var groupId = JsonConvert.DeserializeObject<Group>(notification.AdditionalData).Id;

                    var group = await _groupRepository.Get(groupId);
                    if (group != null)
                    {
                        await NavigationService.NavigateToAsync<GroupDetailsViewModel>(group);
                    }
                }
                catch (Exception ex)
                {
                    insightsService?.ReportException(ex, Severity.Information);
                }
            }
        }
    }
}
