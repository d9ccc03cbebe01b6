using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public class ClubListingMultiSelectionViewModel : MultiSelectionViewModel<ClubListing>
    {
        private DateTimeOffset _partyStartDateTime;
        private DateTimeOffset _partyEndDateTime;
        public string CityId;

        public ClubListingMultiSelectionViewModel(IClubListingRepository clubListingRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService)
            : base(clubListingRepository, app, dialogsService, navigationService, insightsService)
        {
            RemoteResultsWithoutSyncing = false;
            AutoSearchOnType = true;
            PageSize = 100;// max we can show, if you have more, need to implement paging
        }

        private Action<bool> onSelectionChanged;
        public Action<bool> OnSelectionChanged
        {
            get => onSelectionChanged;
            set
            {
                if (Equals(onSelectionChanged, value))
                {
                    return;
                }

                onSelectionChanged = value;
                OnPropertyChanged();
            }
        }

        public override void Init(object args)
        {
            base.Init(args);

            var options = args as MultipleSelectionOptions<ClubListing>;

            var group = options?.AdditionalParam as Group;

            // A zero or missing maximum keeps the base class's limit.
            if(options?.MaximumSelectableItemCount > 0)
            {
                MaxSelectionCount = options.MaximumSelectableItemCount;
            }

            // Without a group the window is today, from local midnight to 23:59:59.
            _partyStartDateTime = DateTimeOffset.Now.Date;
            
            _partyEndDateTime = DateTimeOffset.Now.Date.AddDays(1).AddSeconds(-1);

            var cityId = string.Empty;

            if(CurrentCity != null)
            {
                cityId = CurrentCity.Id;
            }

            CityId = cityId;

            if (group != null)
            {
                // The party date is read as a UTC calendar day, so the window below has offset
                // zero whatever the device's time zone.
                var partyDate = DateTime.SpecifyKind(group.PartyDate.DateTime, DateTimeKind.Utc).Date;
                CityId = group.CityId ?? cityId;

                // For party day D this gives D-1 at 23:59:59 to D at 23:59:58, both bounds
                // inclusive in the query.
                _partyStartDateTime = partyDate.AddSeconds(-1);
                _partyEndDateTime = _partyStartDateTime.AddDays(1).AddSeconds(-1);
            }
        }

        public override int MaxSelectionCount
        {
            get
            {
                return base.MaxSelectionCount;
            }
        }

        protected override async Task SelectableItemTappedAsync(ISelection item)
        {
            await base.SelectableItemTappedAsync(item);

            // The limit is checked after the base toggle, and the callback gets the selection
            // state after any revert.
            await CheckMaximumClubRequestsAllowed(item);

            OnSelectionChanged?.Invoke(item.Selected);
        }

        public ICommand ClubListingSelectionChangedCommand => new RelayCommandWithArgsAsync<ISelection>(async item =>
        {
            await CheckMaximumClubRequestsAllowed(item);
        });
            
        public async Task CheckMaximumClubRequestsAllowed(ISelection item)
        {
            // Zero means no limit.
            if (MaxSelectionCount == 0)
            {
                return;
            }

            var selectedItems = SelectableItems.Count(x => x.Selected);
            if (selectedItems <= MaxSelectionCount)
            {
                return;
            }

            // Over the limit, tapping through the base again undoes the item just selected; with a
            // maximum of 3, a fourth selection counts 4 > 3 and is reverted.
            if (item.Selected)
            {
                await base.SelectableItemTappedAsync(item);
            }

            Dialogs.Alert(string.Format(QuaveroRes.MaximumClubsAlert, MaxSelectionCount));
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            await base.ProcessDataAsync(cancellationToken);

            // Only listed, undeleted listings at visible, active clubs are offered, sorted by club
            // name.
            SelectableItems = SelectableItems.Where(x => x.Item.IsListed && !x.Item.Location.IsHidden
            && x.Item.Location.IsActive && !x.Item.Deleted
            )
            .OrderBy(x => x.Item.Location.Name)
            .ToObservableCollection();

            // Per-item commands are wired only when a selection callback is set.
            if(OnSelectionChanged != null)
            {
                foreach (var listItem in SelectableItems)
                {
                    listItem.SelectionChangedCommand = ClubListingSelectionChangedCommand;
                }
            }
        }

        public override IMobileServiceTableQuery<ClubListing> Query => base.Query
            .Where(x => x.CityId == CityId && (x.Date >= _partyStartDateTime && x.Date <= _partyEndDateTime));

        /// <summary>
        /// Two listings at the same club count as the same item even with different Ids.
        /// </summary>
        protected override bool AreEqual(ClubListing item1, ClubListing item2)
            => item1.Id == item2.Id || item1.LocationId == item2.LocationId;
    }
}
