using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Base of the group, offer and contact chats: the messages of one chat room, oldest first, sent
    /// and received through the chat hub while the chat is open. A subclass gives the room id and
    /// the query of its messages.
    /// </summary>
    public abstract class ChatViewModel : ListViewModel<ChatMessage>
    {
        private readonly IMobileServiceClient _mobileClient;
        protected readonly IChatService _chatService;
        protected readonly IMediaPickerService _mediaPickerService;
        protected readonly IOfferRepository _offerRepository;
        protected readonly ICacheService _cacheService;

        private Group _group;
        private Offer _offer;
        private User _toUser;
        private ObservableCollection<ChatMessage> _messages;
        private string _message;
        private string _lastMessageDescription;
        private bool _hideImageButton;
        private bool _notTodayVisible;
        private bool _isReadOnly;

        protected ChatViewModel(IMobileServiceClient mobileClient,
                                IApp app,
                                IDialogsService dialogsService,
                                INavigationService navigationService,
                                IInsightsService insightsService,
                                IChatService chatService,
                                IMediaPickerService mediaPickerService,
                                IOfferRepository offerRepository,
                                IGroupRepository groupRepository,
                                IChatMessageRepository chatMessageRepository,
                                ICacheService cacheService,
                                IClubRepository clubRepository,
                                IUserRepository userRepository)
            : base(chatMessageRepository, app, dialogsService, navigationService, insightsService)
        {
            _mobileClient = mobileClient;
            _chatService = chatService;
            _mediaPickerService = mediaPickerService;
            _offerRepository = offerRepository;
            _cacheService = cacheService;
        }

        public Group Group
        {
            get { return _group; }
            set { SetProperty(ref _group, value); }
        }

        public Offer Offer
        {
            get { return _offer; }
            set { SetProperty(ref _offer, value); }
        }

        /// <summary>
        /// The other side of a contact or offer chat.
        /// </summary>
        public User ToUser
        {
            get { return _toUser; }
            set { SetProperty(ref _toUser, value); }
        }

        public string ChatRoomId => GetRoomId();

        /// <summary>
        /// An offer's chat is the one between the group's host and the promoter.
        /// </summary>
        public bool IsHostChat => Offer != null;

        /// <summary>
        /// The loaded messages, oldest first, plus those sent and received since.
        /// </summary>
        public ObservableCollection<ChatMessage> Messages
        {
            get { return _messages; }
            set { SetProperty(ref _messages, value); }
        }

        /// <summary>
        /// The text being typed.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>
        /// The line shown under the last message ("Seen", "Seen by ...").
        /// </summary>
        public string LastMessageDescription
        {
            get { return _lastMessageDescription; }
            set
            {
                if (!SetProperty(ref _lastMessageDescription, value))
                    return;

                var lastMessage = Messages?.LastOrDefault();
                if (lastMessage != null)
                    lastMessage.LastMessageDescription = value;
            }
        }

        public bool HideImageButton
        {
            get { return _hideImageButton; }
            set { SetProperty(ref _hideImageButton, value); }
        }

        public bool NotTodayVisible
        {
            get { return _notTodayVisible; }
            set { SetProperty(ref _notTodayVisible, value); }
        }

        /// <summary>
        /// A chat opened as history shows its messages without the entry row.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { SetProperty(ref _isReadOnly, value); }
        }

        protected abstract string GetRoomId();

        public ICommand SendCommand => new RelayCommandAsync(async () =>
        {
            var message = Message;
            if (string.IsNullOrWhiteSpace(message))
                return;

            Message = string.Empty;
            await SendChatMessage(message);
        }, this);

        public ICommand AddImageCommand => new RelayCommandAsync(async () =>
        {
            var photo = await _mediaPickerService.SelectPhotoAsync(new CameraMediaStorageOptions());
            if (photo == null)
                return;

            // The photo is uploaded first, full size and as a thumbnail named after the message, so
            // the other side can open it.
            var chatMessage = CreateMessage(null);
            var azureStorage = new AzureStorageHelper(_mobileClient, _mediaPickerService);
            chatMessage.AttachmentType = ChatAttachmentType.Photo;
            chatMessage.AttachmentLink = await azureStorage.UploadToAzureBlobStorage(photo, AzureStorageHelper.ImageSizeType.FullSize, blobName: chatMessage.Id);
            chatMessage.ThumbnailLink = await azureStorage.UploadToAzureBlobStorage(photo, AzureStorageHelper.ImageSizeType.Thumbnail, blobName: $"{chatMessage.Id}T");
            await SendMessage(chatMessage);
        }, this);

        /// <summary>
        /// The chat is opened with its group (group chat), its offer (offer chat), the contact
        /// (contact chat, optionally with a message typed in), a message of the chat (from a push)
        /// or an OfferParam (offer chat history).
        /// </summary>
        public override void Init(object args)
        {
            base.Init(args);

            switch (args)
            {
                case Group group:
                    Group = group;
                    break;
                case Offer offer:
                    SetOffer(offer);
                    break;
                case OfferParam offerParam:
                    SetOffer(offerParam.Offer);
                    IsReadOnly = offerParam.IsReadOnly;
                    break;
                case User user:
                    ToUser = user;
                    break;
                case Tuple<User, string> userAndMessage:
                    ToUser = userAndMessage.Item1;
                    Message = userAndMessage.Item2;
                    break;
                case ChatMessage chatMessage:
                    Group = chatMessage.Group;
                    if (chatMessage.Offer != null)
                        SetOffer(chatMessage.Offer);
                    else if (chatMessage.GroupId == null)
                        ToUser = chatMessage.FromUserId == CurrentUser?.Id ? chatMessage.To : chatMessage.From;
                    break;
            }
        }

        private void SetOffer(Offer offer)
        {
            Offer = offer;
            ToUser = offer?.PromoterId == CurrentUser?.Id ? offer?.Group?.Admin : offer?.Promoter;
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();

            _chatService.MessageReceived -= OnMessageReceived;
            _chatService.MessageReceived += OnMessageReceived;
            await _chatService.Connect();
            await _chatService.JoinChatRoom(ChatRoomId);
        }

        public override async void OnClosing()
        {
            base.OnClosing();

            _chatService.MessageReceived -= OnMessageReceived;
            await _chatService.LeaveChatRoom(ChatRoomId);
        }

        private void OnMessageReceived(object sender, ChatMessage receivedMessage)
        {
            Device.BeginInvokeOnMainThread(() => ChatMessageReceived(sender, receivedMessage));
        }

        /// <summary>
        /// Syncs this room's messages, then shows them from the local store.
        /// </summary>
        public override async Task RefreshRemoteData()
        {
            await SyncLocalData(Cts.Token);
            await RefreshLocalData();
        }

        public override async Task SyncLocalData(CancellationToken cancellationToken = default(CancellationToken))
        {
            await _cacheService.CacheMessages(ChatRoomId);
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await base.ProcessDataAsync(cancellationToken);

            // Messages sent or received while the chat is open stay, until the store has them too.
            var loaded = Items?.ToList() ?? new List<ChatMessage>();
            var live = Messages?.Where(x => loaded.All(y => y.Id != x.Id)) ?? Enumerable.Empty<ChatMessage>();
            LastMessageDescription = null;
            Messages = loaded.Concat(live).OrderBy(x => x.MessageDate).ToObservableCollection();
        }

        protected override Task ItemTappedAsync(ChatMessage item)
        {
            if (string.IsNullOrEmpty(item.AttachmentLink))
                return Task.FromResult(true);

            return Navigation.NavigateToAsync<PhotoDetailViewModel>(item.AttachmentLink);
        }

        /// <summary>
        /// A message from the hub, on the main thread: one of this room is added at the bottom.
        /// </summary>
        protected virtual void ChatMessageReceived(object sender, ChatMessage receivedMessage)
        {
            if (receivedMessage.ChatRoomId != ChatRoomId)
                return;

            if (Messages == null)
                Messages = new ObservableCollection<ChatMessage>();
            if (Messages.All(x => x.Id != receivedMessage.Id))
                Messages.Add(receivedMessage);
        }

        protected virtual Task SendChatMessage(string message)
        {
            return SendMessage(CreateMessage(message));
        }

        private async Task SendMessage(ChatMessage chatMessage)
        {
            if (Messages == null)
                Messages = new ObservableCollection<ChatMessage>();
            Messages.Add(chatMessage);

            await _chatService.SendMessage(chatMessage);
        }

        private ChatMessage CreateMessage(string message)
        {
            return new ChatMessage
            {
                Id = Guid.NewGuid().ToString("N"),
                Message = message,
                ChatRoomId = ChatRoomId,
                From = CurrentUser,
                FromUserId = CurrentUser.Id,
                ToUserId = ToUser?.Id,
                GroupId = Group?.Id,
                OfferId = Offer?.Id,
                Status = MessageStatus.Unread,
                MessageDate = DateTimeOffset.UtcNow
            };
        }
    }
}
