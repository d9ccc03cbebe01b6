namespace Quavero.Mobile.ViewModels
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Quavero.DTO.Requests;
    using Quavero.Enum;
    using Quavero.Mobile.Caching;
    using Quavero.Mobile.DataProcessors;
    using Quavero.Mobile.Enums;
    using Quavero.Mobile.Extensions;
    using Quavero.Mobile.Helpers;
    using Quavero.Mobile.Repositories;
    using Quavero.Mobile.Services;
    using Quavero.Mobile.ViewModels.Base;
    using Quavero.Res;

    using DTO.Responses;

    using Microsoft.WindowsAzure.MobileServices;

    using Newtonsoft.Json;

    using Plugin.Connectivity;

    using Xamarin.Forms;

    /// <summary>
    /// Chat between a group admin and a promoter about one offer. The offer id is the chat room id,
    /// so each offer has its own thread.
    /// </summary>
    public class OfferChatViewModel : ChatViewModel
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IEventRepository _eventRepository;
        private readonly IQuaveroApiService _quaveroApiService;
        private readonly IUserRepository _userRepository;
        private readonly IUserProfileRepository _userProfileRepository;
        private readonly IPhoneService _phoneService;

        private DTO.Responses.Group _offerGroup;
        private bool _showPromoterUnreliable;
        private bool _shouldShowSawLastMessageLabel;

        public DTO.Responses.Group OfferGroup
        {
            get { return _offerGroup; }
            set
            {
                // Reassigning the same group raises no PropertyChanged, so bound views don't
                // refresh for nothing.
                if (Equals(_offerGroup, value))
                {
                    return;
                }

                _offerGroup = value;
                OnPropertyChanged();
            }
        }

        public bool ShouldShowSawLastMessageLabel
        {
            get => _shouldShowSawLastMessageLabel;
            set
            {
                if (ShouldShowSawLastMessageLabel == value)
                {
                    return;
                }

                SetProperty(ref _shouldShowSawLastMessageLabel, value);
            }
        }

        public bool ShowPromoterUnreliable
        {
            get { return _showPromoterUnreliable; }
            set
            {
                if (_showPromoterUnreliable == value)
                {
                    return;
                }

                _showPromoterUnreliable = value;
                OnPropertyChanged();
            }
        }

        public OfferChatViewModel(IMobileServiceClient mobileClient,
                                  IApp app,
                                  IDialogsService dialogsService,
                                  INavigationService navigationService,
                                  IInsightsService insightsService,
                                  IChatService chatService,
                                  IMediaPickerService mediaPickerService,
                                  IGroupRepository groupRepository,
                                  IEventRepository eventRepository,
                                  IOfferRepository offerReposiory,
                                  IQuaveroApiService quaveroApiService,
                                  IChatMessageRepository chatMessageRepository,
                                  ICacheService cacheService,
                                  IClubRepository clubRepository,
                                  IUserRepository userRepository,
                                  IUserProfileRepository userProfileRepository,
                                  IPhoneService phoneService)
            : base(
                   mobileClient,
                   app,
                   dialogsService,
                   navigationService,
                   insightsService,
                   chatService,
                   mediaPickerService,
                   offerReposiory,
                   groupRepository,
                   chatMessageRepository,
                   cacheService,
                   clubRepository,
                   userRepository)
        {
            _groupRepository = groupRepository;
            _eventRepository = eventRepository;
            _quaveroApiService = quaveroApiService;
            _userRepository = userRepository;
            _userProfileRepository = userProfileRepository;
            _phoneService = phoneService;
        }

        public override IMobileServiceTableQuery<ChatMessage> Query
        {
            get
            {
                // There is no query until an offer is known.
                if (Offer == null)
                {
                    return null;
                }


                // Only messages from this offer's room are fetched, newest first.
                var chatRoomId = GetRoomId();
                return base.Query.Where(x => x.ChatRoomId == chatRoomId)
                           .OrderByDescending(x => x.MessageDate);
            }
        }

        protected override string GetRoomId()
        {
            return Offer?.Id;
        }

        /// <summary>
        /// A message for this same offer, arriving while this chat is the top screen, refreshes the
        /// chat in place. It returns early, so the base handling is skipped. Every other
        /// notification falls through to the base.
        /// </summary>
        public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            if (args is ChatMessage chatNotificationMessage)
            {
                if (chatNotificationMessage.OfferId != null && notificationType == ViewModelNotificationType.PopIfTop && Navigation.CurrentViewModel == this)
                {
                    if (chatNotificationMessage.OfferId == Offer?.Id)
                    {
                        await RefreshAsync();
                        return;
                    }
                }
            }

            base.OnNavigationServiceNotification(sender, notificationType, args);
        }

        /// <summary>
        /// Offer is read right after base.Init with no null check, so it must be set by then or
        /// this method throws. Because the method is async void, the caller does not wait for
        /// OfferGroup to load.
        /// </summary>
        public override async void Init(object args)
        {
            base.Init(args);

            // In promoter mode the image button stays only on PeopleOnTheDoor offers.
            if (App.AppMode == AppMode.PromoterMode && Offer.OfferType != OfferTypes.PeopleOnTheDoor)
            {
                HideImageButton = true;
            }

            // OfferGroup can come back null. In that case no call buttons are added and
            // NotTodayVisible stays false.
            OfferGroup = await _groupRepository.Get(Offer.GroupId);
            if (ToUser != null
                && OfferGroup != null
                && CurrentUser != null)
            {
                // The group's own PromoterId wins. Without one, the first offer's promoter is
                // used. With neither, the id stays empty.
                var promoterId = "";

                if (!string.IsNullOrEmpty(OfferGroup.PromoterId))
                {
                    promoterId = OfferGroup.PromoterId;
                }
                else if (OfferGroup.Offers.FirstOrDefault() != null)
                {
                    promoterId = OfferGroup.Offers.FirstOrDefault().PromoterId;
                }

                // Guests are allowed to see the promoter's phone number on my groups only
                if (App.AppMode == AppMode.GuestMode
                    && CurrentUser.Id == OfferGroup.AdminId
                    && ToUser.Id == promoterId)
                {
                    ToolbarItems.Add(new ToolbarItem
                                     {
                                         Text = QuaveroRes.CallIcon,
                                         Command = CallPromoter
                                     });
                }

                // A promoter gets a button to call the group admin only on PeopleOnTheDoor offers,
                // and only when he is the group's promoter.
                if (App.AppMode == AppMode.PromoterMode
                    && Offer.OfferType == OfferTypes.PeopleOnTheDoor
                    && CurrentUser.Id == promoterId)
                {
                    ToolbarItems.Add(new ToolbarItem
                                     {
                                         Text = QuaveroRes.CallIcon,
                                         Command = CallGroupAdmin
                                     });
                }
            }

            // The date check uses the device's local date. For example, a group partying on the
            // 12th shows the label to a promoter viewing it on the 11th.
            NotTodayVisible = App.AppMode == AppMode.PromoterMode && OfferGroup != null && DateTime.Now.Date != OfferGroup.PartyDate.Date;
        }

        /// <summary>
        /// No null check is needed here: this button is only added once OfferGroup was found.
        /// </summary>
        public ICommand CallPromoter => new RelayCommand(async () =>
                                                         {
                                                             await _phoneService.CallPromoter(OfferGroup);
                                                         }, this, null, nameof(CallPromoter));

        public ICommand CallGroupAdmin => new RelayCommand(async () =>
                                                           {
                                                               if (OfferGroup != null)
                                                               {
                                                                   await _phoneService.CallGroupAdmin(OfferGroup);
                                                               }
                                                           }, this, null, nameof(CallGroupAdmin));

        /// <summary>
        /// The last check is written both on appearing and on closing. That way the other side's
        /// read receipt covers the messages seen while the chat was open.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            await UpdateLastChatCheck();
        }

        public override async void OnClosing()
        {
            base.OnClosing();
            await UpdateLastChatCheck();
        }

        /// <summary>
        /// Admin names in loaded messages are adjusted before the base processing. Both labels are
        /// computed after it, so they see its result.
        /// </summary>
        public override async Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            if (Items != null)
            {
                foreach (var message in Items)
                {
                    RemoveLastNameOfGroupAdmin(message);
                }
            }

            await base.ProcessDataAsync(cancellationToken);

            SetPromoterUnreliableLabel();
            SetSawLastMessageLabel();
        }

        private void SetPromoterUnreliableLabel()
        {
            try
            {
                ShowPromoterUnreliable = false;
            }
            catch (Exception exception)
            {
                Insights.ReportException(exception);
                ShowPromoterUnreliable = false;
            }
        }

        /// <summary>
        /// The room check guards only the name adjustment. The contact-info check below runs for
        /// any room.
        /// </summary>
        protected override void ChatMessageReceived(object sender, ChatMessage receivedMessage)
        {
            if (receivedMessage.ChatRoomId == ChatRoomId)
            {
                RemoveLastNameOfGroupAdmin(receivedMessage);
            }

            // A message shown as ContactInfoNotAllowed that the current user sent opens an
            // explanation page. The page text depends on the role: promoter or guest. The message
            // is still passed to the base afterwards.
            if (receivedMessage.DisplayMessage == QuaveroRes.ContactInfoNotAllowed)
            {
                if (receivedMessage.FromUserId == App?.CurrentUser?.Id)
                {
                    if (App.AppMode == AppMode.PromoterMode)
                    {
                        Navigation.NavigateToAsync<TextViewModel>(Tuple.Create(QuaveroRes.KeepAllContactInApp, QuaveroRes.PromoterIllegalChatMessage));
                    }
                    else
                    {
                        Navigation.NavigateToAsync<TextViewModel>(Tuple.Create(QuaveroRes.KeepAllContactInApp, QuaveroRes.GuestIllegalChatMessage));
                    }
                }
            }

            base.ChatMessageReceived(sender, receivedMessage);
        }

        /// <summary>
        /// This changes only messages from the group admin, and only in promoter mode.
        /// </summary>
        private void RemoveLastNameOfGroupAdmin(ChatMessage chatMessage)
        {
            if (App.AppMode == AppMode.PromoterMode
                && OfferGroup != null
                && chatMessage.FromUserId == OfferGroup.AdminId)
            {
                if (chatMessage?.From?.Profile != null)
                {
                    chatMessage.From.Profile.LastName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only hosts can skip an offer. On success the group screens are told to refresh before
        /// this chat is popped. The group's other offers are then opened, and local changes are
        /// pushed last.
        /// </summary>
        public ICommand SkipOfferCommand =>
            new RelayCommand(
                             async () =>
                             {
                                 if (App.AppMode == AppMode.GuestMode)
                                 {
                                     var skipOfferResult = await OfferHelper.SkipOffer(Dialogs, Insights, _offerRepository, _groupRepository, Offer,
                                                                                       OfferGroup);

                                     if (skipOfferResult)
                                     {
                                         Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                                         Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);

                                         await Navigation.PopAsync();
                                         await Navigation.NavigateToAsync<PromotersOffersViewModel>(OfferGroup);

                                         await Repository.PushAsync();
                                     }
                                 }
                             }, this, null, nameof(SkipOfferCommand));

        /// <summary>
        /// Errors here are reported and never rethrown, because the callers are async void
        /// lifecycle methods.
        /// </summary>
        private async Task UpdateLastChatCheck()
        {
            try
            {
                if (OfferGroup == null || CurrentUser == null)
                {
                    return;
                }

                // The stored check is one minute ahead of now. SetSawLastMessageLabel treats any
                // message dated before the check as seen. For example, a check made at 20:00 is
                // saved as 20:01, so a message at 20:00:30 counts as seen.
                var lastChatCheck = DateTimeOffset.UtcNow.AddMinutes(1);

                // A user who is both admin and promoter of the group sets both timestamps.
                if (OfferGroup.AdminId == CurrentUser.Id)
                {
                    OfferGroup.LastAdminChatCheck = lastChatCheck;
                }

                if (OfferGroup.PromoterId == CurrentUser.Id)
                {
                    OfferGroup.LastPromoterChatCheck = lastChatCheck;
                }

                await _groupRepository.UpdateAsync(OfferGroup, false);

                // Host screens and promoter screens are refreshed separately, so only the lists
                // for the current mode reload.
                if (App.AppMode == AppMode.GuestMode)
                {
                    Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                }
                else
                {
                    Navigation.NotifyViewModel<EventGroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    Navigation.NotifyViewModel<PromoterEventDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    Navigation.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                }

                // The push runs after the local update and the notifications, so the screens
                // refresh from local data even if the push fails.
                await _groupRepository.PushAsync();
            }
            catch (Exception exception)
            {
                ReportError(exception, null);
            }
        }

        /// <summary>
        /// Hint flags are stored per group id, so each call hint appears at most once per group and
        /// mode. With no OfferGroup, the constructor here throws, the error is reported, and the
        /// message is not sent.
        /// </summary>
        protected override async Task SendChatMessage(string message)
        {
            try
            {
                var chatConfiguration = new ChatConfiguration(OfferGroup.Id);

                if (!string.IsNullOrEmpty(message))
                {
                    var lowerCaseMessage = message.ToLower();
                    // This matches "call" only as a whole space-separated word. "call me" and
                    // "please call" match. "recall", "call?" and "call," do not.
                    if (lowerCaseMessage.Contains(" call ")
                        || lowerCaseMessage.StartsWith("call ", StringComparison.Ordinal)
                        || lowerCaseMessage.EndsWith(" call", StringComparison.Ordinal)
                        || lowerCaseMessage.Equals("call"))
                    {
                        if (App.AppMode == AppMode.GuestMode && !chatConfiguration.IsCallGuestMessageShow)
                        {
                            chatConfiguration.IsCallGuestMessageShow = true;
                            chatConfiguration.Save();
                            // The alert is awaited before sending, so the message goes out only
                            // after the hint is dismissed.
                            await Dialogs.AlertAsync(QuaveroRes.CallThePromoterMessage, QuaveroRes.Call, QuaveroRes.OK);
                        }
                        else if (App.AppMode == AppMode.PromoterMode && !chatConfiguration.IsCallPromoterMessageShow)
                        {
                            chatConfiguration.IsCallPromoterMessageShow = true;
                            chatConfiguration.Save();
                            await Dialogs.AlertAsync(QuaveroRes.AskGuestToCallUsingCallButton, QuaveroRes.Call, QuaveroRes.OK);
                        }
                    }
                }

                await base.SendChatMessage(message);
                // Group details resync so their chat preview reflects the new message.
                Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.ReSync);
            }
            catch (Exception exception)
            {
                Insights.ReportException(exception);
            }
        }

        private async Task SendFeedback(SendFeedbackRequest feedback)
        {
            try
            {
                await _quaveroApiService.InvokeApiAsync<SendFeedbackRequest, string>("/api/feedback",
                                                                                   feedback,
                                                                                   HttpMethod.Post);
            }
            catch (Exception exception)
            {
                Insights.ReportException(exception);
            }
        }

        private async Task ReportMessage(string message)
        {
            var details = new StringBuilder();

            details.Append("  Group Admin Name: ");
            details.AppendFormat(
                                 "<a title='User Details' href=\"{0}/Users/Details/{1}\">{2}</a>",
                                 "https://admin-portal.example/",
                                 OfferGroup?.AdminId,
                                 OfferGroup?.Admin?.Profile?.FullName);
            details.AppendLine("<br/>");

            details.Append("  Promoter Name: ");
            details.AppendFormat(
                                 "<a title='User Details' href=\"{0}/Users/Details/{1}\">{2}</a>",
                                 "https://admin-portal.example/",
                                 OfferGroup?.AcceptedOffer?.PromoterId,
                                 OfferGroup?.AcceptedOffer?.Promoter?.Profile?.FullName);
            details.AppendLine("<br/>");

            details.Append("  Sender: ");
            details.AppendFormat(
                                 "<a title='User Details' href=\"{0}/Users/Details/{1}\">{2}</a>",
                                 "https://admin-portal.example/",
                                 CurrentUser.Id,
                                 CurrentUser?.Profile?.FullName);
            details.AppendLine("<br/>");

            details.Append("  Message: ");
            details.Append(message);
            details.AppendLine("<br/>");

            details.Append("  Time: ");
            details.Append(DateTime.UtcNow);
            details.AppendLine("<br/>");

            details.Append("  Club: ");
            details.Append(OfferGroup?.AcceptedOffer?.Club?.Name);
            details.AppendLine("<br/>");

            details.Append("  Party Date: ");
            details.AppendFormat(
                                 "<a title='Group Details' href=\"{0}/Groups/Details/{1}\">{2:dd/MM/yyyy}</a>",
                                 "https://admin-portal.example/",
                                 OfferGroup?.Id,
                                 OfferGroup?.PartyDate.Date);
            details.AppendLine("<br/>");

            var feedback = new SendFeedbackRequest
                           {
                               ClientType = Device.OS.ToClientType(),
                               Feedback = details.ToString(),
                               FeedbackType = FeedbackType.ReportUser
                           };

            await SendFeedback(feedback);
        }

        /// <summary>
        /// The "seen" label shows only in host chat. It needs the other party's last check to be
        /// later than the current user's newest message. For example, a message at 21:00 and a
        /// promoter check at 21:05 show the label to the admin.
        /// </summary>
        private void SetSawLastMessageLabel()
        {
            if (IsHostChat && Messages != null && OfferGroup != null)
            {
                if (App?.CurrentUser != null)
                {
                    var lastMessage = Messages.Where(x => x.FromUserId == App.CurrentUser.Id)
                                              .OrderByDescending(x => x.MessageDate)
                                              .FirstOrDefault();

                    if (lastMessage != null)
                    {
                        // && binds tighter than ||. So the admin is compared against the
                        // promoter's check, and the promoter against the admin's check.
                        if (App.CurrentUser.Id == OfferGroup.AdminId && OfferGroup.LastPromoterChatCheck > lastMessage.MessageDate ||
                            App.CurrentUser.Id == OfferGroup.PromoterId && OfferGroup.LastAdminChatCheck > lastMessage.MessageDate)
                        {
                            ShouldShowSawLastMessageLabel = true;
                            return;
                        }
                    }
                }
            }

            // Every path that doesn't confirm a read ends here and clears the label.
            ShouldShowSawLastMessageLabel = false;
        }
    }
}
