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
using System.Linq;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles OfferAccepted pushes, whose payload is a serialized Offer: marks it accepted in the
    /// cached group and opens the promoter's group screen.
    /// </summary>
    public class OfferAcceptedNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IEventRepository _eventRepository;
        private readonly IOfferRepository _offerRepository;
	    private readonly IClubRepository _clubRepository;

        public OfferAcceptedNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService,
            IGroupRepository groupRepository,
            IEventRepository eventRepository,
            IPushNotificationRepository pushNotificationRepository,
            IOfferRepository offerRepository,
            IUserRepository userRepository,
            IClubRepository clubRepository)
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
            _eventRepository = eventRepository;
            _offerRepository = offerRepository;
            _clubRepository = clubRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.OfferAccepted
        };

        /// <summary>
        /// async void, so the caller cannot await it or see failures; everything inside is caught
        /// and reported here.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                // The notification is stored before the payload is parsed, so it is kept for later
                // review even when the offer cannot be read.
                await SaveNotification(notification);

                var offer = JsonConvert.DeserializeObject<Offer>(notification.AdditionalData);
                if (offer != null)
                {
                    // Club and promoter are filled in from repositories when the payload carries
                    // only their ids, so the cached offer has them.
                    if (offer.Club == null && offer.ClubId != null)
                    {
                        offer.Club = await _clubRepository.Get(offer.ClubId);
                    }

                    if (offer.Promoter == null && offer.PromoterId != null)
                    {
                        offer.Promoter = await userRepository.Get(offer.PromoterId);
                    }
                    

                    var group = await _groupRepository.Get(offer.GroupId);
                    if (group != null)
                    {
                        // An offer the group already holds is only flagged accepted; the payload
                        // copy is added only when it is missing, so no duplicate entry appears.
                        var existingOffer = group.Offers.FirstOrDefault(x => x.Id == offer.Id);
                        if (existingOffer != null)
                        {
                            existingOffer.IsAccepted = true;
                        }
                        else
                        {
                            group.Offers.Add(offer);
                        }
                        // Both are written back; the offer cache gets the enriched payload copy,
                        // not the entry already in the group.
                        await _groupRepository.UpsertToCache(group);
                        await _offerRepository.UpsertToCache(offer);
                    }

                    // MyEventsViewModel gets a full ReSync, even when the group was not found in
                    // cache.
                    navigationService.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.ReSync);
                }
            }
            catch(Exception e)
            {
	            insightsService?.ReportException(e);
            }
        }

        /// <summary>
        /// Builds the group and event for the details screen from the payload first and falls back
        /// to repositories for whatever is missing.
        /// </summary>
        public override async Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    var offer = JsonConvert.DeserializeObject<Offer>(notification.AdditionalData);

                    var group = offer.Group;
                    if (group == null && offer.GroupId != null)
                    {
                        group = await _groupRepository.Get(offer.GroupId);
                    }

                    var groupEvent = group?.Event;
                    if (groupEvent == null && offer.EventId != null)
                    {
                        groupEvent = await _eventRepository.Get(offer.EventId);
                    }

                    if (offer.Club == null && offer.ClubId != null)
                    {
                        offer.Club = await _clubRepository.Get(offer.ClubId);
                    }

                    if (offer.Promoter == null && offer.PromoterId != null)
                    {
                        offer.Promoter = await userRepository.Get(offer.PromoterId);
                    }

                    if (group.Offers == null)
                    {
                        // When the group arrives without offers, they are loaded without
                        // refreshing from the service.
                        group.Offers = (await _offerRepository.GetGroupOffers(group.Id, pullRemoteData: false)).ToObservableCollection();
                    }

                    if (group.Offers != null)
                    {
                        var existingOffer = group.Offers.FirstOrDefault(x => x.Id == offer.Id);
                        if (existingOffer != null)
                        {
                            // Marks the offer accepted so the opened screen shows it, whether or
                            // not Handle has already run.
                            existingOffer.IsAccepted = true;
                        }
                    }

                    // Group details open on top of the promoter's event details for the group's
                    // event.
                    await navigationService.NavigateToAsync<EventGroupDetailsViewModel, PromoterEventDetailsViewModel>(group, groupEvent);
                }
                catch (Exception e)
                {
                    insightsService.ReportException(e);
                }
            }
        }
    }
}
