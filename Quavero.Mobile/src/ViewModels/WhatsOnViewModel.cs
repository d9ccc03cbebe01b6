using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Enums;
using Quavero.DTO.Responses;
using Quavero.Mobile.Utils;
using Quavero.Mobile.Helpers;
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.DTO.Helpers;

namespace Quavero.Mobile.ViewModels
{
    public sealed class WhatsOnViewModel : GroupedListViewModel<ClubListing, DateTimeOffset>, Base.ICanCreateGroup
    {
        readonly IClubRepository _clubRepository;
        readonly IGroupRepository _groupRepository;
        readonly IGroupCreator _groupCreator;
        readonly IDateTimeResolver _dateTimeResolver;
        readonly ToolbarItem _cityChooserItem;
        List<ClubListing> _featuredListings;

        string _emptyWhatsOnLabel;
        public string EmptyWhatsOnLabel
        {
            get { return _emptyWhatsOnLabel; }
            set
            {
                if (string.Equals(_emptyWhatsOnLabel, value, StringComparison.Ordinal))
                {
                    return;
                }

                _emptyWhatsOnLabel = value;
                OnPropertyChanged(nameof(EmptyWhatsOnLabel));
            }
        }

        bool _showEmptyLabel;
        public bool ShowEmptyLabel
        {
            get { return _showEmptyLabel; }
            set
            {
                if (_showEmptyLabel == value)
                {
                    return;
                }

                _showEmptyLabel = value;
                OnPropertyChanged(nameof(ShowEmptyLabel));
            }
        }

        public static bool ShouldRefreshOnNextStartup { get; set; }

        ObservableCollection<Media> _alsoGoingOutMedias;
        public ObservableCollection<Media> AlsoGoingOutMedias
        {
            get
            {
                return _alsoGoingOutMedias;
            }
            set
            {
                if (Equals(_alsoGoingOutMedias, value))
                {
                    return;
                }

                _alsoGoingOutMedias = value;
                OnPropertyChanged(nameof(AlsoGoingOutMedias));
            }
        }

        public WhatsOnViewModel(
            IClubListingRepository clubListingRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IClubRepository clubRepository,
            IGroupCreator groupCreator,
            IGroupRepository groupRepository,
            IDateTimeResolver dateTimeResolver)
            :
            base(clubListingRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupRepository = groupRepository;
            _clubRepository = clubRepository;
            _groupCreator = groupCreator;
            _dateTimeResolver = dateTimeResolver;


            Title = Res.QuaveroRes.WhatsOn;
            Icon = "WhatsOn.png";
            PageSize = 300;
            LocalPageSize = 25;

            if (GroupedClubListings == null)
            {
                GroupedClubListings = new ObservableCollection<Models.GroupedCollection<ClubListing, string>>();
            }

            _cityChooserItem = new ToolbarItem
            {
                Command = SelectCity,
                Text = CurrentCity?.Name ?? Res.QuaveroRes.SelectCity
            };
            ToolbarItems.Add(_cityChooserItem);

            _featuredListings = new List<ClubListing>();
        }

        public override void Init(object args)
        {
            IsRefreshing = true;
        }

        ObservableCollection<Models.GroupedCollection<ClubListing, string>> _groupedClubListings;
        public ObservableCollection<Models.GroupedCollection<ClubListing, string>> GroupedClubListings
        {
            get { return _groupedClubListings; }
            set
            {
                if (Equals(_groupedClubListings, value))
                {
                    return;
                }

                _groupedClubListings = value;
                OnPropertyChanged(nameof(GroupedClubListings));
            }
        }

        public override IMobileServiceTableQuery<ClubListing> Query
        {
            get
            {
                var now = _dateTimeResolver.GetToday(-4);

                // Both date bounds are exclusive, so only listings strictly inside the one-month
                // window after the resolved start are kept, and only for the current city.
                return base.Query.Where(x => x.CityId == CurrentCity.Id && x.Date > now &&
                               x.Date < now.AddMonths(1));
            }
        }

        public override async Task GetLocalDataAsync(CancellationToken cancellationToken = default(CancellationToken), 
            System.Linq.Expressions.Expression<Func<ClubListing, DateTimeOffset>> orderByExpression = null)
        {
            var watch = Stopwatch.StartNew();

            // Check if the query is still available / else return.
            if (Query == null) return;

            // Featured listings come first, then by date. Sorting and OrderByExpression below must
            // use the same order, or the local page and the regrouped list would disagree.
            var query = Query
                .OrderByDescending(x => x.IsFeatured)
                .ThenBy(y => y.Date);

            var items = await Repository.
                GetMobileServiceCollection(query, LocalPageSize);

            // Cancel if a cancellation request has been made
            if (cancellationToken.IsCancellationRequested) return;

            Items = items;

            HasItems = Items != null && Items.Any();
            // HasMoreItems is only true when at least one item is present.
            HasMoreItems = HasItems && Items.HasMoreItems;

            watch.Stop();
        }

        /// <summary>
        /// The cache key is per city, for example "WhatsOn-12", so each city keeps its own sync
        /// state. It is null when no city is chosen.
        /// </summary>
        protected override string QueryId => App.CurrentCity == null ? null : $"{"WhatsOn"}-{App.CurrentCity.Id}";

        public override Func<ClubListing, DateTimeOffset> GroupingExpression
            => DateHandlingHelper.ClubListingGroupingExpression;

        public override Func<MobileServiceCollection<ClubListing, ClubListing>, IOrderedEnumerable<ClubListing>> Sorting => x => x.OrderByDescending(y => y.IsFeatured).ThenBy(y => y.Date);

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await base.ProcessDataAsync(cancellationToken);
            // The page shows the grouped nights under their date as text.
            GroupedClubListings = GroupedItems?.Select(x => new Models.GroupedCollection<ClubListing, string>(x.Key.ToString("dddd d MMMM"), x.Cast<ClubListing>())).ToObservableCollection();
        }
        public override Func<MobileServiceCollection<ClubListing, ClubListing>, IOrderedEnumerable<ClubListing>> OrderByExpression => x => x.OrderByDescending(y => y.IsFeatured).ThenBy(y => y.Date);

        public override ICommand Refresh => new RelayCommand(async () =>
        {
            // Purging this city's cached query first makes the refresh pull everything again
            // rather than only changes.
            await Repository.PurgeAsync(QueryId);
            await RefreshAsync(true, true);
        }, this);

        public ICommand SelectCity => new RelayCommandAsync(async () =>
        {
            var city = await Navigation.NavigateToSingleSelection<CitySearchViewModel, City>();
            // A null result means the selection was cancelled, and nothing changes.
            if (city != null)
            {
                IsRefreshing = true;
                GroupedClubListings?.Clear();
                // The city must be set before RefreshAsync, because Query and QueryId read it.
                App.CurrentCity = city;
                App.SetSetting(AppSettings.CurrentCity, city);
                _cityChooserItem.Text = city.Name;
                await RefreshAsync(true, true);
                Insights.TrackEvent("Guest WhatsOn CitySelected");
                // CityClubsViewModel is told to resync so it follows the newly chosen city.
                Navigation.NotifyViewModel<CityClubsViewModel>(this, Base.ViewModelNotificationType.ReSync);
            }
        }, this);

        public ICommand NewGroup => new RelayCommandAsync(async () =>
        {
            await _groupCreator.CreateNewGroup();
        }, this);

        public ICommand AlsoGoingOutCommand => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<GuestNewGroupsViewModel>(null);
        }, this);
        

        public override async Task GetRemoteDataAsync(CancellationToken cancellationToken)
        {
            // The base fetch is started first and runs alongside the featured-only request. Both
            // are awaited together.
            var localDataTask = base.GetRemoteDataAsync(cancellationToken);

            if (!IsOffline)
            {
                try
                {
                    var now = DateTimeOffset.Now.AddHours(-5);

                    // First get the data.
                    var remoteDataTask = Repository.GetRemoteItemsOnlyAsync(
                        x =>
                            x.CityId == CurrentCity.Id && x.IsListed &&
                            x.IsFeatured && x.Date > now &&
                            x.Date < now.AddMonths(1));

                    // An exception from either task lands in the catch below. It is reported, not
                    // rethrown.
                    await Task.WhenAll(localDataTask, remoteDataTask);

                    if (remoteDataTask.Result != null)
                    {
                        _featuredListings = remoteDataTask.Result.ToList();
                        // Featured listings are written into the local cache so the local query,
                        // which puts featured items first, can show them.
                        await Repository.UpsertToCache(_featuredListings.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    Insights.ReportException(ex);
                }
            }
            else
            {
                await localDataTask;
            }
        }

        protected override async Task ItemTappedAsync(ClubListing item)
        {
            await Navigation.NavigateToAsync<ClubListingDetailsViewModel>(item);
        }

        void SetEmptyLable()
        {
            // While a load is running nothing is changed, so the empty label does not show before
            // data arrives.
            if (IsBusy || IsRefreshing) return;

            if (HasItems)
            {
                EmptyWhatsOnLabel = string.Empty;
            }
            else
            {
                EmptyWhatsOnLabel = string.Format(Res.QuaveroRes.NoClubListing, App.CurrentCity?.Name);
            }

            ShowEmptyLabel = !HasItems;
        }

        public override async Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
        {
            if (_cityChooserItem.Text != null)
            {
                _cityChooserItem.Text = App.CurrentCity?.Name ?? Res.QuaveroRes.SelectCity;
            }

            // SetEmptyLable runs only after the base refresh has finished.
            await base.RefreshAsync(fetchRemoteData, showLoadingIndicator);

            SetEmptyLable();
        }

        public override async Task RefreshRemoteData()
        {
            // The sync has to finish before the local reload, or the reload would read stale
            // cached data.
            await SyncLocalData(Cts.Token);
            await RefreshLocalData();
            await SetAlsoGoingOutBar();
        }
        
        async Task SetAlsoGoingOutBar()
        {
            // Groups are ordered newest first. Within each group the admin's invitation comes
            // first, and only profiles with at least one picture are kept.
            var groups = (await _groupRepository.GetAlsoGoingOutGroups()).OrderByDescending(x => x.CreatedAt)
                .SelectMany(group => group.Invitations.Where(y => y.ToProfile.CountProfilePictures > 0).OrderByDescending(invitation => invitation.ToProfileId == group.AdminId)).ToList();

            // Distinct keeps the first occurrence. For example, a newest group inviting admin 7
            // and then 3, followed by an older group inviting 3 and 9, gives 7, 3, 9.
            var profileIds = groups.Select(x => x.ToProfileId).Distinct().ToList();

            var items = profileIds.Select(profileId => profileId.GetProfilePicture()).ToList();

            AlsoGoingOutMedias = new ObservableCollection<Media>(items);
        }
    }
}
