using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles GroupMessage. AdditionalData is a JSON ChatMessage carrying a GroupId.
    /// </summary>
    public class GroupMessageNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IChatMessageRepository _chatMessageRepository;
        private readonly IApp _app;

        public GroupMessageNotificationHandler(
         INavigationService navigationService,
          IInsightsService insightsService,
          IGroupRepository groupRepository,
          IChatMessageRepository chatMessageRepository,
          IApp app,
         IPushNotificationRepository pushNotificationRepository,
          IUserRepository userRepository)
         : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
            _chatMessageRepository = chatMessageRepository;
            _app = app;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.GroupMessage
        };

        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);
                await this._chatMessageRepository.UpsertToCache(new ChatMessage[] { chatMessage });
                // List and detail screens are refreshed only in member mode. The message is cached
                // in every mode.
                if (_app.AppMode == Enums.AppMode.GuestMode)
                {
                    this.navigationService.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    this.navigationService.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                }
            }
            catch (Exception ex)
            {
                this.insightsService?.ReportException(ex);
            }
        }

        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);

                    // The stored group is attached before caching and navigating. It is null when
                    // the group is not stored.
                    chatMessage.Group = await this._groupRepository.Get(chatMessage.GroupId);

                    await this._chatMessageRepository.UpsertToCache(new ChatMessage[] { chatMessage });

                    // A chat page on top is asked to pop, with the message passed along, before
                    // the current view model is checked.
                    this.navigationService.NotifyViewModel<GroupChatViewModel>(this, ViewModelNotificationType.PopIfTop, chatMessage);
                    var currentViewModel = this.navigationService.CurrentViewModel as GroupChatViewModel;
                    if (currentViewModel != null)
                    {
                        // If this group's chat is already showing, it refreshes in place and no
                        // page is pushed.
                        if (currentViewModel.Group?.Id == chatMessage.GroupId)
                        {
                            this.navigationService.NotifyViewModel<GroupChatViewModel>(this, ViewModelNotificationType.LocalRefresh);
                            return;
                        }
                    }

                    // Earlier chat pages are taken off the stack before the new chat is pushed.
                    this.navigationService.RemoveFromNavigationStack<GroupChatViewModel>(true);
                    await navigationService.NavigateToAsync<GroupChatViewModel>(chatMessage);

                }
                catch (Exception ex)
                {
                    this.insightsService?.ReportException(ex);
                }
            }
        }
    }
}
