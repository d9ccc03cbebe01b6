using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Xamarin.Forms;
using Quavero.DTO.Helpers;
using Quavero.Enum;
using Quavero.Mobile.Helpers;
using Quavero.DTO.Extensions;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Offer detail page for a group. It fills in a missing Group and Club from their repositories.
	/// The toolbar shows Accept, or Skip for the group admin.
	/// </summary>
	public class GuestOfferDetailViewModel : DetailsViewModel<Offer>
    {
        private readonly IClubRepository _clubRepository;
        protected readonly IGroupRepository _groupRepository;
        private readonly IChatService _chatService;
        private readonly ICityRepository _cityRepository;
        private Club _club;
        private Group _group;
        private bool _isVoteButtonEnabled;
        private OfferEntryHelper _offerEntry;

        public GuestOfferDetailViewModel(
            IOfferRepository offerRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IClubRepository clubRepository,
            IGroupRepository groupRepository,
            IChatService chatService, 
            ICityRepository cityRepository)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupRepository = groupRepository;
            _clubRepository = clubRepository;
            _chatService = chatService;
            _cityRepository = cityRepository;
            // Refresh on start is off. Init works from the Offer it is given and loads only what
            // is missing.
            this.RefreshOnStart = false;
            this.LocalRefreshOnStart = false;
        }

        public Club Club
        {
            private set
            {
                if (Equals(_club, value))
                    return;

                _club = value;
                OnPropertyChanged(nameof(Club));
            }
            get
            {
                return _club;
            }
        }

        public Group Group
        {
            private set
            {
                if (Equals(_group, value))
                    return;

                _group = value;
                OnPropertyChanged(nameof(Group));
            }
            get
            {
                return _group;
            }
        }

        public bool IsVoteButtonEnabled
        {
            get
            {
                return _isVoteButtonEnabled;
            }
            set
            {
                if (_isVoteButtonEnabled == value)
                    return;

                _isVoteButtonEnabled = value;
                OnPropertyChanged(nameof(IsVoteButtonEnabled));
            }
        }

        public OfferEntryHelper OfferEntry
        {
            get { return _offerEntry; }
            set
            {
                if (Equals(_offerEntry, value))
                    return;

                _offerEntry = value;
                OnPropertyChanged(nameof(OfferEntry));
            }
        }

        public ICommand VoteForOffer
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Without a promoter, voting sends nothing.
                    if (this.Model.Promoter != null)
                    {
                        await this.SendChatMessageToGroup(string.Format(QuaveroRes.VotedForOfferMsg, this.Club.Name, this.Model.Promoter.Profile.FirstName), this.Model.GroupId, this.CurrentUser);
                    }
                });
            }
        }

        public ICommand ShowClub
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    if (Club != null)
                    {
                        await Navigation.NavigateToAsync<ClubDetailsViewModel>(Club);
                    }
                });
            }
        }

		public ICommand ShowPromoterPhoto
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
                    if (!string.IsNullOrEmpty(Model.Promoter?.Profile?.Id))
                    {
                        var media = ProfileMediaHelper.GetProfilePicture(Model.Promoter.Profile.Id);

                        await Navigation.NavigateToAsync<MediaGalleryViewModel>(new Models.MediaGalleryOptions 
						{
                            Medias = new System.Collections.ObjectModel.ObservableCollection<Media> { media },
							SelectedMedia = media
                        });
					}
				});
			}
		}

		public ICommand AcceptCommand
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
                    // The group is loaded again before CanAcceptOffers is checked, so the check
                    // uses current data rather than the navigation copy. The city is fetched only
                    // when the group has none.
                    Model.Group = await this._groupRepository.Get(this.Model.GroupId);
                    if (Model.Group != null)
                        Model.Group.City = Model.Group.City ?? await _cityRepository.Get(Model.Group.CityId);
                    if (this.Model != null && this.Model.Group != null && !this.Model.Group.CanAcceptOffers)
                    {
                        // A late accept shows an alert, is tracked, and stays on this page.
                        Dialogs.Alert(QuaveroRes.NoMoreBookingTonight);
                        this.Insights.TrackEvent("LateAccept");
                        return;
                    }
                    await Navigation.NavigateToAsync<ConfirmAcceptOfferViewModel>(this.Model);
				});
			}
		}

        public ICommand UnacceptCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Only the group admin may skip. Everyone else gets an alert and nothing
                    // changes.
                    if (this.CurrentUser.Id != this.Group.AdminId)
                    {
                        Dialogs.Alert(QuaveroRes.OnlyOrganiserCanSkipOffer);
                        return;
                    }

                    var skipped = await OfferHelper.SkipOffer(this.Dialogs, this.Insights, (IOfferRepository)this.Repository, this._groupRepository, this.Model, this.Group);

                    if (skipped)
                    {
                        // The group screens are told to refresh from local data before this page
                        // is popped. The repository push runs after the page has closed.
                        Navigation.NotifyViewModel<GroupDetailsViewModel>(this, Base.ViewModelNotificationType.LocalRefresh);
                        Navigation.NotifyViewModel<MyGroupsViewModel>(this, Base.ViewModelNotificationType.LocalRefresh);
                        await Navigation.PopAsync();
                        await Repository.PushAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Init is async void, so callers return before the group and club loads finish. The entry
        /// helper, vote button and toolbar are set only after those loads.
        /// </summary>
        public override async void Init(object args)
        {
            base.Init(args);
            // Throws if args is not an Offer.
            var offer = (Offer)args;

            // Uses whatever Group and Club came with the model. Missing ones are fetched next.
            Group = Model?.Group;
            Club = Model?.Club;

            // Must finish before SetVoteButtonVisibility and SetToolBar, which both read Group.
            await GetGroupIfMissing();
            await GetClubIfMissing();

            OfferEntry = new OfferEntryHelper(offer, QuaveroRes.EntryPrice, QuaveroRes.EntryPriceForBoys, QuaveroRes.TotalReward, QuaveroRes.IsFreeEntryForGirls, QuaveroRes.IsFreeEntry);
            SetVoteButtonVisibility();

            SetToolBar();
        }

        /// <summary>
        /// Fetches only when no group is set and the model has a group id. The result is written
        /// back into Model, and a Model change is raised so bindings on Model.Group update.
        /// </summary>
        private async Task GetGroupIfMissing()
		{
			if (Group == null)
			{
                if (Model?.GroupId != null)
				{
                    Group = await _groupRepository.Get(Model.GroupId);
                    Model.Group = Group;
					OnPropertyChanged(nameof(Model));
				}
			}
		}

		private async Task GetClubIfMissing()
		{
			if (Club == null)
			{
				if (Model?.ClubId != null)
				{
                    Club = await _clubRepository.Get(Model.ClubId);
                    Model.Club = Club;
					OnPropertyChanged(nameof(Model));
				}
			}
		}

        private void SetVoteButtonVisibility()
        {
			// Without a group, voting stays off.
			if (Group == null)
			{
				IsVoteButtonEnabled = false;
				return;
			}

			if (Model != null)
            {
                // Voting is enabled only when the group has app users and the offer is not yet
                // accepted.
                IsVoteButtonEnabled = Group.HasQuaveroUsers && !Model.IsAccepted;
            }
        }

        private void SetToolBar()
        {
            try
            {
                if (Model == null)
                {
                    return;
                }
                var isAccepted = Model.IsAccepted;

                // Cleared first so repeated calls do not add duplicate items.
                ToolbarItems.Clear();
                if (!isAccepted)
                {
                    ToolbarItems.Add(new ToolbarItem
                    {
                        Text = QuaveroRes.Accept,
                        Command = AcceptCommand
                    });
                }
                else if (isAccepted)
                {
                    // Skip appears only for the group admin and never for table bookings. Other
                    // users see no item on an accepted offer.
                    if (CurrentUser?.Id == Group?.AdminId && !Model.IsTableBooking)
                    {
                        ToolbarItems.Add(new ToolbarItem
                        {
                            Text = QuaveroRes.SkipOffer,
                            Command = UnacceptCommand
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                ReportError(exception);
            }
        }

        private async Task SendChatMessageToGroup(string message, string groupId, User fromUser)
        {
            try
            {
                // A group message: both ChatRoomId and GroupId are the group id, and there is no
                // single recipient. The "N" format gives 32 hex digits with no hyphens.
                ChatMessage chatMessage = new ChatMessage()
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Message = message,
                    ChatRoomId = groupId,
                    From = fromUser,
                    FromUserId = fromUser.Id,
                    ToUserId = null,
                    To = null,
                    GroupId = groupId,
                    EventId = null,
                    OfferId = null,
                    Status = MessageStatus.Sent,
                    MessageDate = DateTimeOffset.Now,
                };

                await _chatService.SendMessage(chatMessage);
            }
            catch (Exception e)
            {
                // A failed send is only reported. The vote command shows no error.
                this.Insights.ReportException(e);
            }
        }

		/// <summary>
		/// The refreshed model may lack its group or club, so both are filled in again after base
		/// processing.
		/// </summary>
		public override async Task ProcessDataAsync()
		{
			await base.ProcessDataAsync();
			await GetGroupIfMissing();
			await GetClubIfMissing();
		}
    }
}
