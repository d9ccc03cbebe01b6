using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A group seen by its organiser or an invitee: the club, the offers and the accepted one, the
    /// invitations with their RSVPs, the chats and their new-message counters. Opened with the
    /// Group or a GroupParam.
    /// </summary>
    public class GroupDetailsViewModel : DetailsViewModel<Group>
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private readonly IClubRepository _clubRepository;
        private readonly ICityRepository _cityRepository;
        private readonly IClubRequestRepository _clubRequestRepository;
        private readonly IChatMessageRepository _chatMessageRepository;
        private readonly IPhoneService _phoneService;
        private readonly IGroupInvitationService _groupInvitationService;

        private ObservableCollection<GroupInvitation> _invitations;
        private Club _club;
        private string _groupTitle;
        private bool _isSetTitle;
        private long _countOfGroupsForTheSameDateAndCity;
        private string _countOfGroupsAcceptedJoinTableOffer;
        private int _countOfJoinTableOfferMessages;
        private bool _isHostChatRequired;

        public GroupDetailsViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IGroupInvitationRepository groupInvitationRepository, IClubRepository clubRepository, ICityRepository cityRepository, IClubRequestRepository clubRequestRepository,
            IChatMessageRepository chatMessageRepository, IPhoneService phoneService, IGroupInvitationService groupInvitationService)
            : base(groupRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupRepository = groupRepository;
            _groupInvitationRepository = groupInvitationRepository;
            _clubRepository = clubRepository;
            _cityRepository = cityRepository;
            _clubRequestRepository = clubRequestRepository;
            _chatMessageRepository = chatMessageRepository;
            _phoneService = phoneService;
            _groupInvitationService = groupInvitationService;
            Invitations = new ObservableCollection<GroupInvitation>();
        }

        #region Properties

        public ObservableCollection<GroupInvitation> Invitations
        {
            get { return _invitations; }
            set
            {
                // Equals on collections compares references, so each SortedInvitations result is
                // raised even with the same content.
                if (Equals(_invitations, value))
                    return;

                _invitations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Never keeps a selection, so the same row can be tapped again.
        /// </summary>
        public GroupInvitation SelectedInvitation
        {
            // Always reads null so the same row can be tapped again.
            get { return null; }
            set
            {
                if (value != null)
                {
                    OpenInvitation.Execute(value);
                    // Raised after opening so the list reads the null and drops its highlight.
                    OnPropertyChanged();
                }
            }
        }

        public bool IsAdmin => Model != null && Model.AdminId == CurrentUser?.Id;

        /// <summary>
        /// A deleted invitation no longer makes the user an invitee.
        /// </summary>
        public GroupInvitation CurrentUserInvitation => Model?.Invitations?.FirstOrDefault(invitation => invitation.ToId == CurrentUser?.Id && !invitation.Deleted);

        public bool ShouldShowRSVPArea => !IsAdmin && CurrentUserInvitation != null;

        public object InvitationStatus => CurrentUserInvitation?.Status;

        public Offer OfferAccepted => Model?.AcceptedOffer;

        public string MainPicture => _club?.MainPicture;

        public string ClubName => _club?.Name;

        public string CityName => Model?.City?.Name;

        public bool CanEditTitle => IsAdmin;

        public string GroupTitle
        {
            get { return _groupTitle; }
            set
            {
                if (string.Equals(_groupTitle, value, StringComparison.Ordinal))
                    return;

                _groupTitle = value;
                OnPropertyChanged();
            }
        }

        public bool IsSetTitle
        {
            get { return _isSetTitle; }
            set
            {
                if (_isSetTitle == value)
                    return;

                _isSetTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The organiser talks with the promoter whose offer the group accepted.
        /// </summary>
        public bool CanChatWithPromoter => IsAdmin && OfferAccepted != null;

        public bool IsHostChatRequired
        {
            get { return _isHostChatRequired; }
            set
            {
                if (_isHostChatRequired == value)
                    return;

                _isHostChatRequired = value;
                OnPropertyChanged();
            }
        }

        public bool IsCallPromoterVisible => CanChatWithPromoter;

        /// <summary>
        /// Trim drops the trailing space left when the promoter has no name.
        /// </summary>
        public string CallPromoterButtonText => $"{QuaveroRes.Call} {OfferAccepted?.Promoter?.Profile?.FullName}".Trim();

        /// <summary>
        /// An organiser with a VIP table may invite the other groups of that night to join it.
        /// </summary>
        public bool IsJoinTableVisible => IsAdmin && OfferAccepted != null && OfferAccepted.IsTableBooking && !OfferAccepted.IsJoinVIPTableBooking;

        public long CountOfGroupsForTheSameDateAndCity
        {
            get { return _countOfGroupsForTheSameDateAndCity; }
            set
            {
                if (_countOfGroupsForTheSameDateAndCity == value)
                    return;

                _countOfGroupsForTheSameDateAndCity = value;
                OnPropertyChanged();
            }
        }

        public string CountOfGroupsAcceptedJoinTableOffer
        {
            get { return _countOfGroupsAcceptedJoinTableOffer; }
            set
            {
                if (string.Equals(_countOfGroupsAcceptedJoinTableOffer, value, StringComparison.Ordinal))
                    return;

                _countOfGroupsAcceptedJoinTableOffer = value;
                OnPropertyChanged();
            }
        }

        public int CountOfJoinTableOfferMessages
        {
            get { return _countOfJoinTableOfferMessages; }
            set
            {
                if (_countOfJoinTableOfferMessages == value)
                    return;

                _countOfJoinTableOfferMessages = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null and deleted offers are left out. It is an empty list when Model or its offers are
        /// null, so OfferText can count it.
        /// </summary>
        private IList<Offer> LiveOffers => Model?.Offers?.Where(offer => offer != null && !offer.Deleted).ToList() ?? new List<Offer>();

        /// <summary>
        /// An accepted offer wins over the offer count, and the count is shown only when live
        /// offers exist.
        /// </summary>
        public string OfferText => OfferAccepted != null
            ? QuaveroRes.YourOffers
            : LiveOffers.Any() ? $"{QuaveroRes.Offers} ({LiveOffers.Count})" : QuaveroRes.NoOffersTip;

        public bool IsPhotoMissing => Invitations.Any(invitation => invitation.IsMissingPhoto);

        /// <summary>
        /// What the organiser still has to do for the accepted offer: photos for a guest list, then
        /// the chat with the host.
        /// </summary>
        public string OfferInformationText
        {
            get
            {
                if (!IsAdmin || OfferAccepted == null)
                    return null;
                // Guest-list photos come first. The host chat is asked for only once they are
                // present, or for a table booking.
                if (!OfferAccepted.IsTableBooking && IsPhotoMissing)
                    return QuaveroRes.GuestListPhotoRequired;
                if (IsHostChatRequired)
                    return QuaveroRes.NowYouNeedToChatToThePromoter;
                return null;
            }
        }

        public bool ShouldShowWarning => !string.IsNullOrEmpty(OfferInformationText);

        public string ClubsRequestedCount
        {
            get
            {
                var count = Model?.CurrentRequestedListing?.Count ?? 0;
                return count == 0 ? QuaveroRes.NoClubRequestTip : $"{QuaveroRes.DesiredClubs} ({count})";
            }
        }

        public bool IsGroupChatVisible => CurrentUserInvitation != null || IsAdmin;

        #endregion

        #region Commands

        private ICommand OpenInvitation => new RelayCommandWithArgsAsync<GroupInvitation>(async invitation =>
        {
            // Invitations without a profile have nothing to open.
            if (invitation.ToProfile == null)
                return;

            // App users have a profile of their own; the other invitees are managed by the organiser.
            if (invitation.ToProfile.ProfileType == UserProfileType.Quavero || invitation.ToProfile.ProfileType == UserProfileType.App)
            {
                await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(invitation.ToProfile);
            }
            else
            {
                await Navigation.NavigateToAsync<NonUserProfileDetailViewModel>(new DetailsOptions<UserProfile, Group>
                {
                    Entity = invitation.ToProfile,
                    RelatedEntity = Model,
                    CanEdit = IsAdmin
                });
            }
        }, this);

        public ICommand EditTitleCommand => new RelayCommand(() =>
        {
            GroupTitle = Model.Name;
            IsSetTitle = true;
        }, this);

        public ICommand SaveTitleCommand => new RelayCommandAsync(async () =>
        {
            IsSetTitle = false;
            var title = GroupTitle?.Trim();
            // The editor closes either way. A blank or unchanged title writes nothing.
            if (string.IsNullOrEmpty(title) || title == Model.Name)
                return;

            Model.Name = title;
            // Raised so bindings through Model pick up the new name.
            OnPropertyChanged(nameof(Model));
            await _groupRepository.UpdateAsync(Model, true);
            // The groups list refreshes locally instead of refetching.
            Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }, this);

        /// <summary>
        /// Receives the status picked in the RSVP buttons; the status shown on opening is no change.
        /// </summary>
        public ICommand ChangeCurrentUserRSVP => new RelayCommandWithArgsAsync<object>(async status =>
        {
            var invitation = CurrentUserInvitation;
            // The status comes in as object. Anything that is not a GroupInvitationStatus, or the
            // same status, writes nothing.
            if (invitation == null || !(status is GroupInvitationStatus newStatus) || invitation.Status == newStatus)
                return;

            invitation.Status = newStatus;
            await _groupInvitationRepository.UpdateAsync(invitation, true);
            // The cache is updated too, so a reopened group shows the new status before a fetch.
            await _groupRepository.UpsertToCache(Model);
            Insights.TrackEvent(AnalyticsEvents.GuestGroupRsvpChanged, new Dictionary<string, string> { { "Status", newStatus.ToString() } });

            // Re-sorted because a cancelled invitation drops out of the list.
            Invitations = SortedInvitations();
            OnPropertyChanged(nameof(InvitationStatus));
            Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }, this);

        public ICommand InviteMore => new RelayCommandAsync(async () =>
        {
            var result = await _groupInvitationService.InviteGuests(Model);
            // Only a finished selection is worth a reload. A cancelled picker changes nothing.
            if (result.Status == MultipleSelectionResultStatus.Done)
                await RefreshAsync();
        }, this);

        public ICommand NavigateToClubListingCommand => new RelayCommandAsync(async () =>
        {
            if (_club != null)
                await Navigation.NavigateToAsync<ClubDetailsViewModel>(_club);
        }, this);

        /// <summary>
        /// Changes the clubs the group asks offers for.
        /// </summary>
        public ICommand ShowClubListings => new RelayCommandAsync(async () =>
        {
            var requests = Model.CurrentRequestedListing;
            var result = await Navigation.NavigateToMultiSelection<ClubListingMultiSelectionViewModel, ClubListing>(new MultipleSelectionOptions<ClubListing>
            {
                AdditionalParam = Model,
                InitialSelection = requests.Where(request => request.ClubListing != null).Select(request => request.ClubListing).ToList()
            });
            if (result.Status != MultipleSelectionResultStatus.Done)
                return;

            // Requests whose listing was unselected are deleted on the server, then removed
            // locally by Id.
            foreach (var request in requests.Where(request => result.SelectedItems.All(listing => listing.Id != request.ClubListingId)))
            {
                await _clubRequestRepository.DeleteAsync(request, true);
                Model.RequestedListings.Remove(Model.RequestedListings.First(x => x.Id == request.Id));
            }

            // Only listings with no request yet are added. SortOrder puts each one at the end of
            // the current list.
            foreach (var listing in result.SelectedItems.Where(listing => requests.All(request => request.ClubListingId != listing.Id)))
            {
                var request = new ClubRequest { GroupId = Model.Id, ClubListingId = listing.Id, ClubListing = listing, SortOrder = Model.RequestedListings.Count };
                await _clubRequestRepository.InsertAsync(request, true);
                Model.RequestedListings.Add(request);
            }

            // The cache follows the edits so the requested clubs show on the next open.
            await _groupRepository.UpsertToCache(Model);
            await ProcessDataAsync();
        }, this);

        public ICommand ShowGroupsForTheSameDateAndCity => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<GroupsForTheDateAndCityViewModel>(Model);
        }, this);

        public ICommand ShowOffers => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<PromotersOffersViewModel>(Model);
        }, this);

        public ICommand ChatWithPromoter => new RelayCommandAsync(async () =>
        {
            if (OfferAccepted != null)
                await Navigation.NavigateToAsync<OfferChatViewModel>(OfferAccepted);
        }, this);

        public ICommand CallPromoter => new RelayCommandAsync(async () =>
        {
            await _phoneService.CallPromoter(Model);
        }, this);

        public ICommand OpenGroupChatCommand => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<GroupChatViewModel>(Model);
        }, this);

        public ICommand CancelParty => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<WhyDeleteGroupViewModel>(Model);
        }, this);

        #endregion

        public override void Init(object args)
        {
            // A GroupParam is unwrapped to its Group. Any other argument goes to the base as it
            // is.
            base.Init((args as GroupParam)?.Group ?? args);
            UpdateToolbar();
        }

        private void UpdateToolbar()
        {
            // Rebuilt rather than added to, since it also runs after every load and IsAdmin needs
            // the Model.
            ToolbarItems.Clear();
            if (IsAdmin)
                ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.CancelParty, Command = CancelParty });
        }

        public override async Task<Group> GetRemoteDataAsync()
        {
            // Messages are synced before the group is fetched so the counters in ProcessDataAsync
            // see them.
            await _chatMessageRepository.SyncChatMessagesForCurrentUser();
            return await base.GetRemoteDataAsync();
        }

        public override async Task ProcessDataAsync()
        {
            if (Model == null)
                return;

            // For example, "Friday 5 June" in an English culture.
            Title = Model.PartyDate.ToString("dddd d MMMM");
            if (Model.City == null && Model.CityId != null)
                Model.City = await _cityRepository.Get(Model.CityId);

            var acceptedOffer = Model.AcceptedOffer;
            // The club comes from the accepted offer's club, then a lookup by its ClubId, then the
            // first requested listing with a location.
            _club = acceptedOffer?.Club
                ?? await _clubRepository.Get(acceptedOffer?.ClubId)
                ?? Model.CurrentRequestedListing.FirstOrDefault(request => request.ClubListing?.Location != null)?.ClubListing.Location;

            Invitations = SortedInvitations();
            var userId = CurrentUser?.Id;

            // An invitee's own last check counts, and the organiser falls back to the admin's. The
            // user's own messages never count.
            Model.CountGroupNewMessages = await CountMessages(Model.Id, userId, CurrentUserInvitation?.LastChatCheck ?? Model.LastAdminChatCheck);
            Model.CountPromoterNewMessages = acceptedOffer == null ? 0 : await CountMessages(acceptedOffer.Id, userId, Model.LastAdminChatCheck);
            // The organiser must chat with the host until they have written in the offer chat. The
            // && stops before acceptedOffer.Id when there is no accepted offer.
            IsHostChatRequired = CanChatWithPromoter && !(await _chatMessageRepository.GetAll(message => message.ChatRoomId == acceptedOffer.Id && message.FromUserId == userId, false)).Any();

            // Only an organiser with their own VIP table sees the join-table counters.
            if (IsJoinTableVisible)
                await LoadJoinTableInformation(userId);

            // These properties are computed from Model, so each one has to be raised once the data
            // is processed.
            OnPropertyChanged(nameof(Model));
            foreach (var property in new[]
            {
                nameof(IsAdmin), nameof(ShouldShowRSVPArea), nameof(InvitationStatus), nameof(OfferAccepted), nameof(MainPicture), nameof(ClubName),
                nameof(CityName), nameof(CanEditTitle), nameof(CanChatWithPromoter), nameof(IsCallPromoterVisible), nameof(CallPromoterButtonText),
                nameof(IsJoinTableVisible), nameof(OfferText), nameof(IsPhotoMissing), nameof(OfferInformationText), nameof(ShouldShowWarning),
                nameof(ClubsRequestedCount), nameof(IsGroupChatVisible)
            })
            {
                OnPropertyChanged(property);
            }
            // Admin rights may only be known now, so the toolbar is rebuilt.
            UpdateToolbar();
        }

        /// <summary>
        /// The other groups of that night in the city, and what came of the invitations to the table.
        /// </summary>
        private async Task LoadJoinTableInformation(string userId)
        {
            // The group itself is left out of the other groups. The fetch goes remote only when
            // online.
            var groups = (await _groupRepository.GetGroupsForTheDateAndCity(Model.CityId, Model.PartyDate, null, !IsOffline))
                .Where(group => group.Id != Model.Id)
                .ToList();
            CountOfGroupsForTheSameDateAndCity = groups.Count;

            // These are the join-table offers this user made to the other groups. Deleted ones are
            // skipped.
            var joinOffers = groups.SelectMany(group => group.Offers.Where(offer => !offer.Deleted && offer.IsJoinVIPTableBooking && offer.PromoterId == userId)).ToList();
            var accepted = joinOffers.Count(offer => offer.IsAccepted);
            // Null hides the line when no group has accepted.
            CountOfGroupsAcceptedJoinTableOffer = accepted == 0 ? null : $"{QuaveroRes.GroupsThatAcceptedYourOffer}: {accepted}";

            var messages = 0;
            foreach (var offer in joinOffers)
            {
                // Each offer counts against its own group's last promoter check. For example, 2
                // offers with 3 and 1 new messages give 4.
                var group = groups.First(x => x.Id == offer.GroupId);
                messages += await CountMessages(offer.Id, userId, group.LastPromoterChatCheck);
            }
            CountOfJoinTableOfferMessages = messages;
        }

        private async Task<int> CountMessages(string chatRoomId, string userId, DateTimeOffset lastCheck)
        {
            var messages = await _chatMessageRepository.GetAll(message => message.ChatRoomId == chatRoomId && message.FromUserId != userId, false);
            // MessageDate is used when set, else CreatedAt. Only messages strictly after the last
            // check count.
            return messages.Count(message => (message.MessageDate ?? message.CreatedAt) > lastCheck);
        }

        /// <summary>
        /// The organiser first, then the invitees by name; cancelled and removed invitations are left out.
        /// </summary>
        private ObservableCollection<GroupInvitation> SortedInvitations()
        {
            // Ordering by a bool puts true last, so the descending order brings the organiser
            // first.
            return (Model.Invitations ?? new ObservableCollection<GroupInvitation>())
                .Where(invitation => !invitation.Deleted && invitation.ToProfile != null && invitation.Status != GroupInvitationStatus.Cancelled)
                .OrderByDescending(invitation => invitation.ToId == Model.AdminId)
                .ThenBy(invitation => invitation.ToProfile.FullName)
                .ToObservableCollection();
        }
    }
}
