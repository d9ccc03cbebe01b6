using System;
using System.Collections.Generic;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile.ViewModels.Base;
using IContainer = Autofac.IContainer;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles PrivateChatMessage pushes, whose payload is a serialized ChatMessage between two
    /// friends; it updates the unread count and the chat or contacts screens.
    /// </summary>
    public class PrivateChatMessageNotificationHandler : BasePushNotificationHandler
    {
        private readonly IFriendshipRepository _friendshipRepository;
        private readonly IChatMessageRepository _chatMessageRepository;

        public PrivateChatMessageNotificationHandler(
            INavigationService navigationService,
            IInsightsService insightsService,
            IFriendshipRepository friendshipRepository,
            IChatMessageRepository chatMessageRepository,
            IPushNotificationRepository pushNotificationRepository,
            IUserRepository userRepository)
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _friendshipRepository = friendshipRepository;
            _chatMessageRepository = chatMessageRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.PrivateChatMessage
        };

        /// <summary>
        /// async void, so failures are reported here.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                // new chat message for a private friendship.
                var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);
                
                // Cached before the unread count and screens are touched, so the refreshes below
                // find it.
                await _chatMessageRepository.UpsertToCache(chatMessage);

                // update number of new messages for friendship
                var friendship = await _friendshipRepository.GetFriendshipBetweenUsers(chatMessage.ToUserId, chatMessage.FromUserId, false);
                // Looked up without forcing a refresh; when the friendship is not cached the
                // unread count is left unchanged.
                if (friendship != null)
                {
                    // One per push; a repeated push for the same message raises the count again.
                    friendship.CountNewMessages++;
                    await _friendshipRepository.UpdateAsync(friendship, false);
                }

                // if view current on page
                var page = navigationService.CurrentViewModel as ContactChatViewModel;
                // The open chat is refreshed only when its other party is the sender, and it is
                // handed the message itself.
                if (page != null)
                {
                    // and new message is for the same chat
                    if (page.ToUser?.Id == chatMessage.FromUserId)
                    {
                        // refresh
                        navigationService.NotifyViewModel<ContactChatViewModel>(this, ViewModelNotificationType.LocalRefresh, chatMessage);
                    }
                }

                // update the contacts list.
                navigationService.NotifyViewModel<ContactsListViewModel>(this, ViewModelNotificationType.LocalRefresh);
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
                    // new chat message for a private friendship.
                    var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);

                    // The participants come from the cached friendship, User as recipient and
                    // Friend as sender; without it nothing is cached or opened.
                    var friendship = await _friendshipRepository.GetFriendshipBetweenUsers(chatMessage.ToUserId, chatMessage.FromUserId, false);
                    if (friendship != null)
                    {
                        chatMessage.To = friendship.User;
                        chatMessage.From = friendship.Friend;
                        await _chatMessageRepository.UpsertToCache(chatMessage);

                        // if chat room for recipient already in stack
                        var existingPage = navigationService.CurrentViewModel as ContactChatViewModel;
                        if(existingPage != null)
                        {
                            // Already showing this sender's chat: refresh it in place rather than
                            // stacking a second copy.
                            if (existingPage.ToUser?.Id == chatMessage.FromUserId)
                            {
                                // refresh
                                navigationService.NotifyViewModel<ContactChatViewModel>(this, ViewModelNotificationType.LocalRefresh, chatMessage);
                                return;
                            }
                        }

                        // remove previous stack, add just the current page
                        // so that when user clicks 'back' in this page
                        // user gets sent straight to the ContactsList page
                        navigationService.RemoveFromNavigationStack<ContactChatViewModel>(true);
                        await navigationService.NavigateToAsync<ContactChatViewModel>(chatMessage);
                    }
                }
                catch (Exception e)
                {
                    insightsService?.ReportException(e);
                }
            }
        }

        /// <summary>
        /// Tries the cached friendship first and forces a refresh only when it is missing.
        /// </summary>
        private async Task<Friendship> GetCurrentFriendshipBetweenUsers(string toUserId, string fromUserId)
        {
            var friendship = await _friendshipRepository.GetFriendshipBetweenUsers(toUserId, fromUserId, false);
            if (friendship == null)
            {
                friendship = await _friendshipRepository.GetFriendshipBetweenUsers(toUserId, fromUserId, pullRemoteData: true);
            }
            return friendship;
        }
    }
}
