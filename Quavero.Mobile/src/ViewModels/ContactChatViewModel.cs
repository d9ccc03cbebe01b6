using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;
using Quavero.Res;
using Quavero.Enum;
using Quavero.Mobile.Caching;
using System.Linq.Expressions;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// One-to-one chat with ToUser, showing "Seen" once the contact has checked the chat after your
    /// last message.
    /// </summary>
    public class ContactChatViewModel : ChatViewModel
    {
        private readonly IFriendshipRepository _friendshipRepository;
        private Friendship _toUserFriendship;

        #region Constructor
        public ContactChatViewModel(
            IMobileServiceClient mobileClient,
            IApp app,
            IDialogsService dialogsService, 
            INavigationService navigationService, 
            IInsightsService insightsService,
            IChatService chatService,
            IMediaPickerService mediaPicker,
            IFriendshipRepository friendshipRepository,
            IOfferRepository offerReposiory,
            IGroupRepository groupRepository,
            IChatMessageRepository chatMessageRepository,
            ICacheService cacheService,
            IClubRepository clubRepository,
            IUserRepository userRepository)
            : base(
                  mobileClient, 
                  app,
                  dialogsService, 
                  navigationService, 
                  insightsService, 
                  chatService, 
                  mediaPicker,
                  offerReposiory,
                  groupRepository,
                  chatMessageRepository,
                  cacheService,
                  clubRepository,
                  userRepository)
        {
            _friendshipRepository = friendshipRepository;
        }
        #endregion

        public override IMobileServiceTableQuery<ChatMessage> Query
        {
            get
            {
                // With no contact there is no query and so nothing to load.
                if (ToUser == null)
                    return null;

                // Messages in both directions between the two users, excluding group and offer
                // messages, newest first.
                return base.Query.Where(
                        x => x.GroupId == null && x.OfferId == null &&
                                (x.FromUserId == CurrentUser.Id && x.ToUserId == ToUser.Id ||
                                 x.FromUserId == ToUser.Id && x.ToUserId == CurrentUser.Id)
                        ).OrderByDescending(x => x.MessageDate);
            }
        }

        protected override string GetRoomId()
        {
            // The ids are sorted so both participants get the same room id. For example, ids "b"
            // and "a" give "a/b" on either side.
            if (ToUser != null)
                return string.Join("/", new[] { this.App.CurrentUser.Id, ToUser.Id }.OrderBy(x => x));

            return null;
        }

        public override async void OnNavigationServiceNotification(
            object sender, 
            Base.ViewModelNotificationType notificationType, 
            object args)
        {
            var msg = args as ChatMessage;

            // A message from the open contact, while this chat is on top, reloads the chat and is
            // not passed on. All other notifications go to the base handler.
            if (msg?.FromUserId != null && 
                notificationType == Base.ViewModelNotificationType.PopIfTop && 
                Navigation.CurrentViewModel == this)
            {
                if (msg.FromUserId == ToUser?.Id)
                {
                    await RefreshAsync(true, false);
                    return;
                }
            }
            
            base.OnNavigationServiceNotification(sender, notificationType, args);
        }

        #region Methods
        public override void Init(object args)
        {
            base.Init(args);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            if (ToUser != null)
            {
                // Allow to view profile of user
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = QuaveroRes.ViewProfile,
                    Command = ViewFriendProfile
                });
            }
        }

        public override async Task GetLocalDataAsync(
            CancellationToken cancellationToken = default(CancellationToken),
            Expression<Func<ChatMessage, DateTimeOffset>> orderByExpression = null)
        {
            await base.GetLocalDataAsync(cancellationToken, orderByExpression);
			// This is the contact's friendship record towards the current user (ToUser first). Its
			// LastChatCheck drives "Seen".
			_toUserFriendship = await _friendshipRepository.GetFriendshipBetweenUsers(ToUser.Id, CurrentUser.Id);
        }

        public override async Task SyncLocalData(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            await base.SyncLocalData(cancellationToken);
            // Same record as the local load. The sync path passes true as the third argument.
            _toUserFriendship = await _friendshipRepository.GetFriendshipBetweenUsers(ToUser.Id, CurrentUser.Id, true);
        }

        public override async Task ProcessDataAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.ProcessDataAsync(cancellationToken);

            if (Items != null && Items.Any())
            {
                // Messages without a date are skipped when looking for the last sent one.
                ChatMessage lastSentMessage = 
                    Items.LastOrDefault(x => x.MessageDate.HasValue);
                
                if (lastSentMessage != null && 
                    lastSentMessage.FromUserId == CurrentUser.Id && _toUserFriendship != null)
                {
                    if (lastSentMessage.MessageDate.HasValue)
                    {
                        // "Seen" is shown only when your own message is last and the contact
                        // checked at or after it. For example, a check at 10:05 and a message at
                        // 10:04 gives "Seen".
                        if (_toUserFriendship.LastChatCheck >= lastSentMessage.MessageDate.Value)
                        {
                            LastMessageDescription = "Seen";
                        }
                    }
                }
            }
        }

        public ICommand ViewFriendProfile
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    if (ToUser != null)
                    {
                        await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(ToUser);
                    }
                    
                }, this);
            }
        }

        /// <summary>
        /// Updates the current user's own record (CurrentUser first): stamps the check time and
        /// resets the unread count. The local update and the contacts list refresh happen before
        /// the push. Errors are reported, not thrown.
        /// </summary>
        private async Task UpdateLastCheckDate()
        {
            try
            {
                if (CurrentUser == null || ToUser == null)
                    return;

                var userFriendship = (await _friendshipRepository.GetFriendshipBetweenUsers(
                            CurrentUser.Id, ToUser.Id, false));

                if (userFriendship != null)
                {
                    userFriendship.LastChatCheck = DateTimeOffset.UtcNow;
                    userFriendship.CountNewMessages = 0;

                    await _friendshipRepository.UpdateAsync(userFriendship, false);
                    Navigation.NotifyViewModel<ContactsListViewModel>(
                        this, Base.ViewModelNotificationType.LocalRefresh, null);
                    await _friendshipRepository.PushAsync();
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public override async void OnClosing()
        {
            base.OnClosing();

            // This is async void, so closing does not wait for the last-check update or its push.
            await UpdateLastCheckDate();
        }

        #endregion
    }
}
