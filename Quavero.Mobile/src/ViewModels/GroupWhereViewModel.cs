using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The venues, from the city's club nights on the party date. A guest list ticks up to
    /// MaximumClubRequests of them, or any venue; a table is at the one venue tapped, whose table
    /// prices come next.
    /// </summary>
    public class GroupWhereViewModel : GroupWizardViewModel
    {
        /// <summary>
        /// The most venues a guest list may tick.
        /// </summary>
        private const int MaximumClubRequests = 3;
        private bool _isClubListingMultiSelection;
        private bool _anyVenue;

        public GroupWhereViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, ClubListingMultiSelectionViewModel clubListingMultiSelectionViewModel)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            ClubListingMultiSelectionViewModel = clubListingMultiSelectionViewModel;
        }

        public ClubListingMultiSelectionViewModel ClubListingMultiSelectionViewModel { get; }

        public bool IsClubListingMultiSelection
        {
            get { return _isClubListingMultiSelection; }
            set
            {
                if (_isClubListingMultiSelection == value)
                    return;

                _isClubListingMultiSelection = value;
                OnPropertyChanged();
            }
        }

        public bool AnyVenue
        {
            get { return _anyVenue; }
            set
            {
                if (_anyVenue == value)
                    return;

                _anyVenue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The venue tapped in the one-venue list; always reads null, like the pickers' rows.
        /// </summary>
        public ISelection SelectableSelectedItem
        {
            // It always reads null, so tapping the same row again still reaches the setter.
            get { return null; }
            set
            {
                if (value is Selection<ClubListing> selection)
                    SelectVenue.Execute(selection.Item);

                // Raised even though the value stays null, so the list drops its highlighted row.
                OnPropertyChanged();
            }
        }

        public override void Init(object args)
        {
            base.Init(args);
            // Only a guest list ticks several venues; a table is at the one venue tapped.
            IsClubListingMultiSelection = IsGuestList;
            ClubListingMultiSelectionViewModel.Init(new MultipleSelectionOptions<ClubListing>
            {
                AdditionalParam = Model,
                MaximumSelectableItemCount = IsClubListingMultiSelection ? MaximumClubRequests : 0,
                InitialSelection = Model.CurrentRequestedListing.Where(x => x.ClubListing != null).Select(x => x.ClubListing).ToList(),
                ItemsToExclude = new List<ClubListing>()
            });
        }

        public override async void OnStart()
        {
            base.OnStart();
            // The venues are refreshed each time the page shows.
            await ClubListingMultiSelectionViewModel.RefreshAsync();
        }

        private ICommand SelectVenue => new RelayCommandWithArgsAsync<ClubListing>(async clubListing =>
        {
            SetRequestedListings(new[] { clubListing });
            await NavigateToTablePrices();
        }, this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // The ticks are read into SelectedItems before they are used.
            ClubListingMultiSelectionViewModel.UpdateSelectedItems();
            // Any venue sends an empty request list, not every venue.
            var clubListings = AnyVenue ? new List<ClubListing>() : ClubListingMultiSelectionViewModel.SelectedItems;
            if (!AnyVenue && !clubListings.Any())
            {
                await Dialogs.AlertAsync(QuaveroRes.NoClubSelected);
                return;
            }

            SetRequestedListings(clubListings);
            // A guest list goes straight to who is coming; a table goes through SelectVenue to the
            // table prices instead.
            await Navigation.NavigateToAsync<GroupWhoViewModel>(Model);
        }, this);

        /// <summary>
        /// Requests kept from before (a club night's) stay as they are; storing the group drops
        /// the ones left out.
        /// </summary>
        private void SetRequestedListings(IEnumerable<ClubListing> clubListings)
        {
            // Matching on ClubListingId keeps an existing request object as it is. New requests
            // get the group's Id and the listing.
            Model.RequestedListings = new ObservableCollection<ClubRequest>(clubListings.Select(clubListing =>
                Model.CurrentRequestedListing.FirstOrDefault(x => x.ClubListingId == clubListing.Id) ?? new ClubRequest
                {
                    GroupId = Model.Id,
                    ClubListingId = clubListing.Id,
                    ClubListing = clubListing
                }));
        }
    }
}
