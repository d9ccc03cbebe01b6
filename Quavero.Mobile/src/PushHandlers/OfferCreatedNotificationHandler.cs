using System;
using System.Collections.Generic;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Autofac;
using IContainer = Autofac.IContainer;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles OfferCreated pushes, whose payload is a serialized Offer, and opens the offer detail
    /// screen with a back stack that fits its group.
    /// </summary>
    public class OfferCreatedNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IOfferRepository _offerRepository;

        public OfferCreatedNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService,
            IGroupRepository groupRepository,
            IOfferRepository offerRepository,
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository)
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
            _offerRepository = offerRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.OfferCreated
        };

        /// <summary>
        /// async void, so failures are reported here; unlike the other handlers this one does not
        /// save the notification.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                var offer = JsonConvert.DeserializeObject<Offer>(notification.AdditionalData);
                // Only the bare payload is cached here; the group is attached when the user opens
                // the notification.
                await _offerRepository.UpsertToCache(offer);
            }
            catch (Exception e)
            {
                insightsService?.ReportException(e);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    // offer
                    var offer = JsonConvert.DeserializeObject<Offer>(notification.AdditionalData);

                    if (offer.Group == null && offer.GroupId != null)
                    {
                        // retreive it from service if we don't have it available through cache.
                        offer.Group = await _groupRepository.Get(offer.GroupId);
                    }

                    // Cached again after the group lookup so the stored offer carries its group.
                    await _offerRepository.UpsertToCache(offer);

                    // Without a group there is nothing to place beneath the offer, so it opens
                    // alone.
                    if (offer.Group == null)
                    {
                        // only 1 thing in backstack (home/event details)

                        if (offer.IsJoinVIPTableBooking)
                        {
                            // go to offer
                            await navigationService.NavigateToAsync<JoinVIPTableOfferDetailViewModel>(offer);
                        }
                        else
                        {
                            // go to offer
                            await navigationService.NavigateToAsync<GuestOfferDetailViewModel>(offer);
                        }
                    }
                    else if (offer.Group.OffersCount.GetValueOrDefault() > 1 || (offer.Group.Offers != null && offer.Group.Offers.Count > 1))
                    {
                        // 3 things in backstack - children (Promoter's offer), group details, then home/event details.

                        // go to promoter's offer
                        if (offer.IsJoinVIPTableBooking)
                        {
                            // Reached when either OffersCount or the loaded Offers list shows more
                            // than one offer, for example OffersCount 2 with Offers null; the
                            // offers list then sits between the offer and the group.
                            await navigationService.NavigateToAsync<JoinVIPTableOfferDetailViewModel, PromotersOffersViewModel, GroupDetailsViewModel>(offer, offer.Group, new GroupParam(offer.Group));

                        }
                        else
                        {
                            await navigationService.NavigateToAsync<GuestOfferDetailViewModel, PromotersOffersViewModel, GroupDetailsViewModel>(offer, offer.Group, new GroupParam(offer.Group));
                        }
                    }
                    else
                    {
                        // only 2 things in backstack (group details, home/event details)

                        // go to group
                        if (offer.IsJoinVIPTableBooking)
                        {
                            // One offer or none: the offers list is skipped and back goes straight
                            // from the offer to the group details.
                            await navigationService.NavigateToAsync<JoinVIPTableOfferDetailViewModel, GroupDetailsViewModel>(offer, new GroupParam(offer.Group));
                        }
                        else
                        {
                            await navigationService.NavigateToAsync<GuestOfferDetailViewModel, GroupDetailsViewModel>(offer, new GroupParam(offer.Group));
                        }
                    }
                }
                catch (Exception e)
                {
                    insightsService.ReportException(e);
                }
            }
        }
    }
}
