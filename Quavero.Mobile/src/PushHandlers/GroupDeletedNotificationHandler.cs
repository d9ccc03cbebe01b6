using System;
using System.Linq;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Enum;
using Xamarin.Forms;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Marks a deleted group in the group cache and in its event's group list, then refreshes the
    /// event screens locally.
    /// </summary>
    public class GroupDeletedNotificationHandler : BasePushNotificationHandler
    {
        IGroupRepository _groupRepository;
        IEventRepository _eventRepository;

        public GroupDeletedNotificationHandler(
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService,
            IUserRepository userRepository,
            IGroupRepository groupRepository,
            IEventRepository eventRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
            _eventRepository = eventRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.GroupDeleted,
        };

        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                // The group is flagged as Deleted rather than removed from the cache.
                var existingGroup = await _groupRepository.Get(group.Id);
                if (existingGroup != null)
                {
                    existingGroup.Deleted = true;
                    await _groupRepository.UpsertToCache(existingGroup);
                }            
                // The event holds its own copy of the group, so that copy is flagged separately. A
                // missing event or group skips this step.
                Event groupEvent = await _eventRepository.Get(group.EventId);
                var deletedGroup = groupEvent?.Groups?.FirstOrDefault(x => x.Id == group.Id);
                if (deletedGroup != null)
                {
                    deletedGroup.Deleted = true;
                    await _eventRepository.UpsertToCache(groupEvent);
                }
                // Both screens are refreshed only after the cache writes above have finished.
                NavigationService.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.LocalRefresh, null);
                NavigationService.NotifyViewModel<PromoterEventDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh, null);
            }
            catch (Exception ex)
            {
                insightsService?.ReportException(ex, Severity.Information);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            // Tapping opens the group's event rather than the group. Nothing opens if the event is
            // not cached.
            var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
            var groupEvent = await _eventRepository.Get(group.EventId);
            if (groupEvent != null)
                await NavigationService.NavigateToAsync<PromoterEventDetailsViewModel>(groupEvent);
        }
    }
}
