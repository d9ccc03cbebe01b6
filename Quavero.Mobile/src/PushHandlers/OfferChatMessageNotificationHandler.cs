using System;
using System.Collections.Generic;
using Quavero.DTO.Responses;
using Quavero.Enum;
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
    /// Handles OfferChatMessage pushes, whose payload is a serialized ChatMessage for an offer's
    /// chat; it refreshes open screens by app mode and opens that chat on tap.
    /// </summary>
    public class OfferChatMessageNotificationHandler : BasePushNotificationHandler
    {
        private readonly IChatMessageRepository _chatMessageRepository;
        private readonly IOfferRepository _offerRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IEventRepository _eventRepository;
        private readonly IApp _app;

        public OfferChatMessageNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService,
            IChatMessageRepository chatMessageRepository,
            IOfferRepository offerRepository,
            IGroupRepository groupRepository,
            IApp app,
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository,
            IEventRepository eventRepository)
            : base(insightsService, pushNotificationRepository, navigationService,userRepository)
        {
            _chatMessageRepository = chatMessageRepository;
            _offerRepository = offerRepository;
            _groupRepository = groupRepository;
            _eventRepository = eventRepository;
            _app = app;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.OfferChatMessage
        };

        /// <summary>
        /// async void, so nothing reaches the caller; failures are reported here.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                // new chat message for a private offer.
                var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);
                // Cached first: the LocalRefresh notices below pass no message, so the cached copy
                // must already be in place.
                await _chatMessageRepository.UpsertToCache(chatMessage);

                // save as notification (for later review).
                await SaveNotification(notification);

                // if view currently on lace
                var page = navigationService.CurrentViewModel as OfferChatViewModel;
                // Only the chat on screen for the same offer is refreshed.
                if (page != null)
                {
                    // and new message is for the same chat
                    if (page.Offer?.Id == chatMessage.OfferId)
                    {
                        // refresh
                        navigationService.NotifyViewModel<OfferChatViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    }
                }

                // Guest mode refreshes the guest's group screens; any other mode refreshes the
                // promoter's event screens.
                if (_app.AppMode == Enums.AppMode.GuestMode)
                {
                    navigationService.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);

                    navigationService.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                }
                else
                {
                    navigationService.NotifyViewModel<EventGroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);

                    navigationService.NotifyViewModel<PromoterEventDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);

                    // When the offer's event is not found locally, MyEventsViewModel gets a full
                    // ReSync instead of a local refresh.
                    bool alreadyInEvents = await EventAlreadyExists(chatMessage);
                    if(alreadyInEvents)
                    {
                        navigationService.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    }
                    else
                    {
                        navigationService.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.ReSync);
                    }
                }
            }
            catch (Exception e)
            {
                insightsService?.ReportException(e);
            }
        }

        /// <summary>
        /// True only when both the offer and its event are returned with false passed as the second
        /// argument; a missing offer, a null EventId or a missing event gives false.
        /// </summary>
        private async Task<bool> EventAlreadyExists(ChatMessage chatMessage)
        {
            var offer = await _offerRepository.Get(chatMessage.OfferId, false);
            if(offer == null || offer.EventId == null)
            {
                return false;
            }
            var gotEvent = await _eventRepository.Get(offer.EventId, false);
            if(gotEvent == null)
            {
                return false;
            }
            return true;
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    // get chat message
                    var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);
                    // Falls back to the offer repository when the payload has no offer; without
                    // one there is no chat to open, so the tap is dropped.
                    if (chatMessage.Offer == null)
                    {
                        var offer = await _offerRepository.Get(chatMessage.OfferId);
                        chatMessage.Offer = offer;
                        if (chatMessage.Offer == null)
                        {
                            return;
                        }
                    }

                    // The group is attached so the group screen opened beneath the chat has it.
                    if (chatMessage.Offer.Group == null)
                    {
                        var group = await _groupRepository.Get(chatMessage.Offer.GroupId);
                        chatMessage.Offer.Group = group;
                    }

                    await _chatMessageRepository.UpsertToCache(chatMessage);

                    navigationService.NotifyViewModel<OfferChatViewModel>(this, ViewModelNotificationType.PopIfTop, chatMessage);

                    // if view currently on lace
                    var page = navigationService.CurrentViewModel as OfferChatViewModel;
                    if (page != null)
                    {
                        // and new message is for the same chat
                        if (page.Offer?.Id == chatMessage.OfferId)
                        {
                            // refresh
                            navigationService.NotifyViewModel<OfferChatViewModel>(this, ViewModelNotificationType.LocalRefresh);

                            // The chat is already open, so it is refreshed instead of being pushed
                            // a second time.
                            return;
                        }
                    }

                    // open chat room for currently accepted offer.
                    if (chatMessage.Offer.PromoterId == _app.CurrentUser.Id)
                    {
                        // The offer's promoter gets the chat over EventGroupDetailsViewModel,
                        // anyone else over GroupDetailsViewModel; earlier copies of both are
                        // removed first so each appears once in the stack.
                        navigationService.RemoveFromNavigationStack<OfferChatViewModel>(true);
                        navigationService.RemoveFromNavigationStack<EventGroupDetailsViewModel>(true);
                        await navigationService.NavigateToAsync<OfferChatViewModel, EventGroupDetailsViewModel>(chatMessage, chatMessage.Offer.Group);
                    }
                    else
                    {
                        navigationService.RemoveFromNavigationStack<OfferChatViewModel>(true);
                        navigationService.RemoveFromNavigationStack<GroupDetailsViewModel>(true);
                        await navigationService.NavigateToAsync<OfferChatViewModel, GroupDetailsViewModel>(chatMessage, chatMessage.Offer.Group);
                    }
                }
                catch (Exception e)
                {
                    insightsService?.ReportException(e);
                }
            }
        }
    }
}
