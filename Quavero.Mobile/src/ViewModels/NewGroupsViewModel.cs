using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using FFImageLoading;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Base for the group list tabs. Subclasses supply the groups through GetGroups, and
    /// SeenGroupsViewModel is singled out by a type check in several places below.
    /// </summary>
    public abstract class NewGroupsViewModel : ListViewModel<Group>
    {
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private readonly IClubListingRepository _clubListingRepository;
        private readonly IClubRepository _clubRepository;
        private readonly ToolbarItem _cityChooserItem;
        private readonly IUserProfileRepository _userProfileRepository;
        private bool _showEmptyLabel;
        private bool _showAlsoHeaderLabel;

        protected readonly ISeenGroupsProcessor _seenGroupsProcessor;
        protected readonly IDateTimeResolver _dateTimeResolver;
        private readonly INavigationService _navigationService;


        protected abstract IList<Group> GetGroups();

        public bool ShowEmptyLabel
        {
            get { return _showEmptyLabel; }
            set
            {
                if (_showEmptyLabel == value)
                    return;

                _showEmptyLabel = value;
                OnPropertyChanged(nameof(ShowEmptyLabel));
                // ShowEmptyView is computed from ShowEmptyLabel, so both must be raised or the
                // empty view would not update.
                OnPropertyChanged(nameof(ShowEmptyView));
            }
        }

        public bool ShowAlsoHeaderLabel
        {
            get { return _showAlsoHeaderLabel; }
            set
            {
                if (_showAlsoHeaderLabel == value)
                    return;

                _showAlsoHeaderLabel = value;
                OnPropertyChanged(nameof(ShowAlsoHeaderLabel));
            }
        }

        /// <summary>
        /// The empty view stays hidden while any refresh runs, even when the label flag is already
        /// set.
        /// </summary>
        public override bool ShowEmptyView => !IsRefreshing && !IsRefreshingLocally && ShowEmptyLabel;

        private string _emptyEventLabel;
        public string EmptyEventLabel
        {
            get { return _emptyEventLabel; }
            set
            {
                if (string.Equals(_emptyEventLabel, value, StringComparison.Ordinal))
                    return;

                _emptyEventLabel = value;
                OnPropertyChanged();
            }
        }

        private bool _hasSeenGroups;
        public bool HasSeenGroups
        {
            get { return _hasSeenGroups; }
            set
            {
                if (_hasSeenGroups == value)
                    return;

                _hasSeenGroups = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<GroupedCollection<NewGroupItemViewModel, DateTime>> _groups;

        public ObservableCollection<GroupedCollection<NewGroupItemViewModel, DateTime>> Groups
        {
            get { return _groups; }
            set
            {
                if (Equals(_groups, value))
                    return;

                _groups = value;
                OnPropertyChanged();
            }
        }

        public NewGroupsViewModel(IGroupRepository groupRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IGroupInvitationRepository groupInvitationRepository,
            IClubListingRepository clubListingRepository,
            IClubRepository clubRepository,
            ISeenGroupsProcessor seenGroupsProcessor,
            IUserProfileRepository userProfileRepository,
            IDateTimeResolver dateTimeResolver) : base(groupRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupInvitationRepository = groupInvitationRepository;
            _clubListingRepository = clubListingRepository;
            _clubRepository = clubRepository;
            _seenGroupsProcessor = seenGroupsProcessor;
            _userProfileRepository = userProfileRepository;
            _dateTimeResolver = dateTimeResolver;
            _navigationService = navigationService;

            // The text is set once here from the city known at construction. SetCurrentCity and
            // RefreshAsync keep it current afterwards.
            _cityChooserItem = new ToolbarItem
            {
                Command = SelectCity,
                Text = CurrentCity?.Name ?? QuaveroRes.SelectCity
            };

            ToolbarItems.Add(_cityChooserItem);

            Groups = new ObservableCollection<GroupedCollection<NewGroupItemViewModel, DateTime>>();
        }

        private bool _isSetClubbingCityVisible;
        public bool IsSetClubbingCityVisible
        {
            get { return _isSetClubbingCityVisible; }
            set
            {
                if (_isSetClubbingCityVisible == value)
                    return;

                _isSetClubbingCityVisible = value;
                OnPropertyChanged(nameof(IsSetClubbingCityVisible));
            }
        }

        private string _setClubbingCityText;
        public string SetClubbingCityText
        {
            get { return _setClubbingCityText; }
            set
            {
                if (string.Equals(_setClubbingCityText, value, StringComparison.Ordinal))
                    return;

                _setClubbingCityText = value;
                OnPropertyChanged(nameof(SetClubbingCityText));
            }
        }

        /// <summary>
        /// Local state and the saved setting change first. This lets SetEmptyView see matching city
        /// ids, hide the button and switch the message before the remote profile update is awaited.
        /// CurrentCity must be non-null, which is the only case in which SetEmptyView shows the
        /// button.
        /// </summary>
        public ICommand SetClubbingCityCommand => new RelayCommandAsync(async () =>
        {
            CurrentUser.Profile.City = CurrentCity;
            CurrentUser.Profile.CityId = CurrentCity.Id;
            this.App.SetSetting(AppSettings.AppUser, CurrentUser);

            await SetCurrentCity(CurrentCity);

            SetEmptyView();

            await _userProfileRepository.UpdateAsync(CurrentUser.Profile, true);

        }, this);

        public override int PageSize => 50;

        public virtual string EmptyMessage
        {
            get
            {
                string currentCity = CurrentCity == null ? "?" : CurrentCity.Name;
                string message = this is SeenGroupsViewModel ? string.Format(QuaveroRes.NewGroupsEmptyMessage, currentCity) : string.Format(QuaveroRes.NewGroupsUnseenEmptyMessage, currentCity);
                // Both sides are null-safe. With no profile city and no current city the ids
                // compare equal and the "will be notified" text is used.
                if (CurrentUser?.Profile?.CityId != CurrentCity?.Id)
                {
                    string clubbingCityMessage = string.Format(QuaveroRes.SetThisCityAsYouClubbingCityMessage, currentCity);
                    return message + " " + clubbingCityMessage;
                }
                return message + " " + QuaveroRes.YouWillBeNotifiedWhenNewGroupCreated;
            }
        }

        public override IMobileServiceTableQuery<Group> Query
        {
            get
            {
                // Groups in other cities and groups whose party date is before the resolver's
                // cutoff are excluded. CurrentCity must be set before the query is built, because
                // its Id is read here.
                var cutoffTime = _dateTimeResolver.GetToday(-4);
                return base.Query
                    .Where(group => @group.CityId == this.CurrentCity.Id && @group.PartyDate >= cutoffTime);
            }
        }

        public override ICommand Refresh
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // The cached rows for this query are purged before the remote fetch, so groups
                    // the server no longer returns do not stay in the list.
                    await Repository.PurgeAsync(QueryId);
                    await RefreshAsync(true, true);
                }, this, commandName: "Refresh");
            }
        }

        public ICommand SelectCity => new RelayCommandAsync(async () =>
        {
            var newCity = await Navigation.NavigateToSingleSelection<CitySearchViewModel, City>();
            if (newCity != null)
            {
                await SetCurrentCity(newCity);
                await RefreshAsync(true, true);

                // Only the root of the stack is checked. The switch to the unseen tab happens only
                // when the promoter main page is that root.
                var stack = _navigationService.GetNavigationStack();
                if (stack != null && stack.Any() && stack.FirstOrDefault().GetType().Equals(typeof(PromoterMainViewModel)))
                    (stack[0] as PromoterMainViewModel)?.SelectTab(typeof(UnseenGroupsViewModel));
            }

        }, this);

        private async Task SetCurrentCity(City currentCity)
        {
            // When the city is unchanged, nothing is cleared, saved or resynced.
            if (this.App.CurrentCity != currentCity)
            {
                this.App.CurrentCity = currentCity;
                _cityChooserItem.Text = this.App.CurrentCity?.Name ?? QuaveroRes.SelectCity;
                this.App.SetSetting(AppSettings.CurrentCity, currentCity);

                if (this.App.CurrentCity != null)
                {
                    try
                    {
                        // IsRefreshing is reset here only on failure. On success it stays set for
                        // the resync that follows.
                        IsRefreshing = true;
                        Groups.Clear();

                        await LoadClubsIfNeeded();

                        // Both tabs are told to resync, including this one, so neither keeps
                        // groups from the previous city.
                        Navigation.NotifyViewModel<UnseenGroupsViewModel>(
                            this,
                            ViewModelNotificationType.ReSync);

                        Navigation.NotifyViewModel<SeenGroupsViewModel>(
                            this,
                            ViewModelNotificationType.ReSync);
                    }
                    catch (Exception ex)
                    {
                        Insights.ReportException(ex);
                        IsRefreshing = false;
                        throw;
                    }
                }
            }
        }

        private void SetEmptyView()
        {
            if (Groups != null &&
                Groups.Any())
            {
                ShowEmptyLabel = false;
                EmptyEventLabel = string.Empty;
                IsSetClubbingCityVisible = false;
                return;
            }

            ShowEmptyLabel = true;
            EmptyEventLabel = EmptyMessage;

            // The clubbing-city button appears only when the profile and the city are both known
            // and differ.
            if (CurrentUser?.Profile != null &&
                CurrentCity != null &&
                CurrentUser.Profile.CityId != CurrentCity.Id)
            {
                IsSetClubbingCityVisible = true;
                SetClubbingCityText = string.Format(QuaveroRes.SetClubbingCity, CurrentCity.Name);
            }
            else
            {
                IsSetClubbingCityVisible = false;
            }
        }

        /// <summary>
        /// Taps arrive through SelectedGroupItem instead, so this override does nothing.
        /// </summary>
        protected override Task ItemTappedAsync(Group item)
        {
            return Task.FromResult<int>(0);
        }

        public NewGroupItemViewModel SelectedGroupItem
        {
            // The getter always returns null, so a selection never sticks and tapping the same row
            // again still reaches the setter. Raising the change makes the bound list re-read null
            // and clear the highlight.
            get { return null; }
            set
            {
                if (Equals(SelectedGroupItem, value))
                    return;

                if (value != null)
                {
                    this.ShowGroup.Execute(value);
                    OnPropertyChanged("SelectedGroupItem");
                }
            }
        }


        public virtual ICommand ShowGroup => new RelayCommandWithArgs<NewGroupItemViewModel>(async newGroupItemViewModel =>
        {
            await Navigation.NavigateToAsync<PromoterEventGroupPromoterViewModel>(newGroupItemViewModel.Group);
        }, this);


        public override Task GetLocalDataAsync(CancellationToken cancellationToken = new CancellationToken(),
            System.Linq.Expressions.Expression<Func<Group, DateTimeOffset>> orderByExpression = null)
        {
            // The caller's ordering is ignored. Local data is always ordered by party date.
            return base.GetLocalDataAsync(cancellationToken, group => group.PartyDate);
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            var allGroups = GetGroups();
            // Invitations must be loaded before the filter below reads them. Groups with no
            // invitations, or with only declined ones, are dropped.
            await LoadMissingGroupInfo(allGroups);
            allGroups = allGroups.Where(x => x.Invitations.Any(invitation => invitation.Status != GroupInvitationStatus.DeclinedByInvitedProfile)).ToList();

            IList<NewGroupItemViewModel> newGroupItems = new List<NewGroupItemViewModel>();
            foreach (Group group in allGroups)
            {
                var item = new NewGroupItemViewModel(App, Dialogs, Navigation, Insights, _seenGroupsProcessor, group);
                if (this is SeenGroupsViewModel)
                    item.Seen = false;

                await LoadGroupInfo(group);

                // Deleted, declined and profile-less invitations get no avatar. The admin's avatar
                // is sorted first because true orders before false when descending.
                item.InvitationsMedias = group.Invitations
                    .Where(x => x.Deleted == false && x.ToProfile != null && x.Status != GroupInvitationStatus.DeclinedByInvitedProfile)
                    .Select(x => new Media {ThumbnailUrl = (string) new ProfileImageConverter().Convert(x.ToProfile, null, null, null), Url = (string) new ProfileImageConverter().Convert(x.ToProfile, null, null, null), UserProfileId = x.ToProfileId, UserProfile = x.ToProfile})
                    .OrderByDescending(y => y.UserProfileId == group.AdminId)
                    .ToObservableCollection();

                newGroupItems.Add(item);
            }

            // Items are sorted by party date, with the newest created first within a date, then
            // grouped by the UTC date of the party. GroupBy keeps first-appearance order, so
            // sections stay in date order.
            var grps = newGroupItems.OrderBy(x => x.Group.PartyDate)
                .ThenByDescending(x => x.Group.CreatedAt)
                .GroupBy(x => x.Group.PartyDate.GetUtcDate());

            this.Groups = grps
                .Select(x => new GroupedCollection<NewGroupItemViewModel, DateTime>(x.Key, x))
                .ToObservableCollection();

            // The seen ids are joined with commas, e.g. ids a and b become "a,b". With no seen ids
            // the value is an empty string.
            AdditionalParameters["seenGroupsIds"] = string.Join(",", _seenGroupsProcessor.GetSeenGroupsIds());
            SetEmptyView();
        }

        private async Task LoadClubsIfNeeded()
        {
            // The second call, with the flag set, is made only when the first returns null or no
            // clubs.
            var clubs = await _clubRepository.GetClubsForCity(App.CurrentCity.Id, false);
            if (clubs == null || clubs.Count() == 0)
                await _clubRepository.GetClubsForCity(App.CurrentCity.Id, true);
        }

        private async Task LoadMissingGroupInfo(IEnumerable<Group> groups)
        {
            if (groups == null)
                return;

            foreach (var group in groups)
            {
                if (group?.Offers != null)
                {
                    // Only the current user's offers that are not deleted are kept, and
                    // OffersCount is recomputed from what remains. CurrentUser must be non-null
                    // here.
                    var offersToRemove = group.Offers.Where(x => x.PromoterId != CurrentUser.Id || x.Deleted == true).ToList();
                    group.Offers.RemoveRange(offersToRemove);
                    group.OffersCount = group.Offers.Count;
                    foreach (var invitation in group.Offers)
                    {
                        if (!string.IsNullOrEmpty(invitation.ClubId) && invitation.Club == null)
                            invitation.Club = await _clubRepository.Get(invitation.ClubId, false);
                    }
                }

                // Invitations are fetched only when the group has none.
                if (group.Invitations == null || !group.Invitations.Any())
                {
                    group.Invitations = (await _groupInvitationRepository.LoadInvitationsForGroupAsync(group.Id, false)).ToObservableCollection();
                }

                if (group.CurrentRequestedListing != null && group.CurrentRequestedListing.Count > 0)
                {
                    foreach (var clubRequest in group.CurrentRequestedListing)
                    {
                        if (clubRequest.ClubListing == null)
                            clubRequest.ClubListing = await _clubListingRepository.Get(clubRequest.ClubListingId);
                    }
                }
            }
        }

        protected override async Task PurgeLocalItems()
        {

        }

        public override Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
        {
            _cityChooserItem.Text = App.CurrentCity?.Name ?? QuaveroRes.SelectCity;
            // The loading indicator is always requested, whatever the caller passes.
            return base.RefreshAsync(fetchRemoteData, true);
        }

        public override async Task RefreshRemoteData()
        {
            // Order matters: sync first, then rebuild from local data, then drop stale admin
            // images.
            await SyncLocalData(Cts.Token);
            await RefreshLocalData();
            await RefreshCachedImages();
        }

        protected override async Task RefreshCachedImages()
        {
            if (Items == null)
                return;

            var admins = Items.Where(x => x.Admin != null).Select(x => x.Admin.ProfileId).ToList();
            await ImageHelper.InvalidateCache(admins);
        }


        /// <summary>
        /// This fills only locations of listings already loaded by LoadMissingGroupInfo, so it must
        /// run after that method.
        /// </summary>
        protected async Task LoadGroupInfo(Group group)
        {
            if (group.CurrentRequestedListing != null && group.CurrentRequestedListing.Any())
            {
                foreach (var clubRequest in group.CurrentRequestedListing)
                {
                    if (clubRequest.ClubListing != null && clubRequest.ClubListing.Location == null)
                        clubRequest.ClubListing.Location = await _clubRepository.Get(clubRequest.ClubListing.LocationId);
                }
            }
        }
    }
}
