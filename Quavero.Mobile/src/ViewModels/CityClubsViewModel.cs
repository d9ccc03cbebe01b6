using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO;
using Quavero.DTO.Responses;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public class CityClubsViewModel : ListViewModel<Club>, ICanCreateGroup
    {
        private readonly IGroupCreator _groupCreator;
        private IAppLinkService _appLinkService;
        private ToolbarItem _cityChooserItem;

        private string _emptyClubLabel;
        public string EmptyClubLabel
        {
            get { return _emptyClubLabel; }
            set
            {
                if (string.Equals(_emptyClubLabel, value, StringComparison.Ordinal)) return;
                _emptyClubLabel = value;
                OnPropertyChanged();
            }
        }

        private bool _showEmptyLabel;
        public bool ShowEmptyLabel
        {
            get { return _showEmptyLabel; }
            set
            {
                if (_showEmptyLabel == value) return;
                _showEmptyLabel = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<Club> _clubs;
        public ObservableCollection<Club> Clubs
        {
            get { return _clubs; }
            set
            {
                if (Equals(_clubs, value)) return;
                _clubs = value;
                OnPropertyChanged();
            }
        }

        public CityClubsViewModel(IClubRepository clubRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IGroupCreator groupCreator, IAppLinkService appLinkService)
			: base(clubRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupCreator = groupCreator;
            _appLinkService = appLinkService;
            Title = Res.QuaveroRes.Clubs;
            Icon = "CityClubs.png";
            // CurrentCity may still be null here, so the label falls back to the select-city text.
            _cityChooserItem = new ToolbarItem { Command = SelectCity, Text = CurrentCity?.Name ?? Res.QuaveroRes.SelectCity };
            ToolbarItems.Add(_cityChooserItem);
            // Starting in the refreshing state stops SetEmptyLable from showing "no clubs" before
            // the first load.
            IsRefreshing = true;
            PageSize = 300;
        }

        protected override string QueryId
        {
            get
            {
                // The cache key is per city, so "ClubsActive" plus the city Id keeps each city's
                // query separate. With no city there is no key.
                if (CurrentCity?.Id == null) return null;
                return "ClubsActive" + CurrentCity.Id;
            }
        }

        public override ICommand Refresh
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // This city's cached query is cleared so the refresh pulls everything again.
                    await Repository.PurgeAsync(QueryId);
                    await RefreshAsync(true, true);
                }, this);
            }
        }

        public override IMobileServiceTableQuery<Club> Query
        {
            get
            {
                // With no city chosen there is nothing to query.
                if (CurrentCity == null) return null;
                return base.Query.Where(x => x.CityId == CurrentCity.Id);
            }
        }

        /// <summary>
        /// Sync first, then read the local store, so the list shows the synced local data.
        /// </summary>
        public override async Task RefreshRemoteData()
        {
            await SyncLocalData(Cts.Token);
            await RefreshLocalData();
            await CacheRemoteItems();
        }

        protected override Task ItemTappedAsync(Club item)
        {
            return Navigation.NavigateToAsync<ClubDetailsViewModel>(item);
        }

        public ICommand SelectCity
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Cancelling keeps the current city and its label. The list is left
                    // as it was.
                    var city = await Navigation.NavigateToSingleSelection<CitySearchViewModel, City>();
                    if (city != null) App.CurrentCity = city;
                    _cityChooserItem.Text = App.CurrentCity?.Name ?? Res.QuaveroRes.SelectCity;
                    if (city != null)
                    {
                        // The previous city's clubs are cleared so they are not shown while the
                        // new city loads.
                        Clubs?.Clear();
                        await RefreshAsync(true, true);
                        Insights.TrackEvent("Guest CityClubs City Selected");
                        Navigation.NotifyViewModel<WhatsOnViewModel>(this, ViewModelNotificationType.ReSync);
                    }
                }, this);
            }
        }

        public ICommand NewGroup
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    await _groupCreator.CreateNewGroup();
                }, this);
            }
        }

        private void SetEmptyLable()
        {
            // When items exist, the label is hidden. The final branch then does nothing.
            if (HasItems)
            {
                EmptyClubLabel = string.Empty;
                ShowEmptyLabel = false;
            }
            // While loading, the label is left untouched so "no clubs" never flashes mid-load.
            if (IsBusy || IsRefreshing)
            {
                return;
            }

            if (!HasItems)
            {
                EmptyClubLabel = string.Format(Res.QuaveroRes.NoClubInCurrentCity, App.CurrentCity?.Name);
                ShowEmptyLabel = true;
            }
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // This uses the state from before base processing. RefreshAsync calls it again
            // afterwards.
            SetEmptyLable();
            await base.ProcessDataAsync(cancellationToken);
            if (Items != null)
            {
                // Deleted, inactive and hidden clubs are left out, and the rest are sorted by
                // name.
                var sorted =
                    Items.Where(x => !x.Deleted && x.IsActive && !x.IsHidden)
                        .OrderBy(x => x.Name)
                        .ToObservableCollection();
                Clubs = new ObservableCollection<Club>(sorted);
            }
            else
            {
                // Null Items gives an empty list rather than a null Clubs.
                Clubs = new ObservableCollection<Club>();
            }
        }

        public override async Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
        {
            if (App?.CurrentCity != null)
            {
                _cityChooserItem.Text = App.CurrentCity.Name;
            }
            await base.RefreshAsync(fetchRemoteData, showLoadingIndicator);
            SetEmptyLable();
        }

        protected override async Task CacheRemoteItems()
        {
            await base.CacheRemoteItems();
            // App links cover hidden clubs too, unlike the displayed list, which leaves them out.
            foreach (var club in Items.Where(x => !x.Deleted && x.IsActive).ToList())
            {
                _appLinkService.RegisterAppLink(club, App.CurrentCity);
            }
        }
    }
}
