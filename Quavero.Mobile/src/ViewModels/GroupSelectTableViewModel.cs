using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The table prices of the requested venue on the party date. A table books the group's
    /// table; a table booking may ask for the guest list instead. A girls-only VIP package goes on
    /// with the steps after the head count, the others to who is coming.
    /// </summary>
    public class GroupSelectTableViewModel : GroupWizardViewModel
    {
        private readonly ITablePriceService _tablePriceService;
        private readonly IClubListingRepository _clubListingRepository;
        private readonly ICountryRepository _countryRepository;
        private List<TablePrice> _tablePrices;

        public GroupSelectTableViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, ITablePriceService tablePriceService,
            IClubListingRepository clubListingRepository, ICountryRepository countryRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _tablePriceService = tablePriceService;
            _clubListingRepository = clubListingRepository;
            _countryRepository = countryRepository;
        }

        public List<TablePrice> TablePrices
        {
            get { return _tablePrices; }
            set
            {
                if (Equals(_tablePrices, value))
                    return;

                _tablePrices = value;
                OnPropertyChanged();
            }
        }

        public bool ShowRequestGuestListButton => Model?.BookingType == BookingType.TableBooking;

        /// <summary>
        /// This is async void, so nothing awaits it; errors are caught and reported here.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();
            try
            {
                // Only the first requested venue is priced. With none, First throws, the catch
                // reports it, and TablePrices stays unset.
                var clubRequest = Model.CurrentRequestedListing.First();
                var clubListing = clubRequest.ClubListing ?? await _clubListingRepository.Get(clubRequest.ClubListingId);
                if (Model.City.Country == null)
                    Model.City.Country = await _countryRepository.Get(Model.City.CountryId);

                // Prices are asked for the party's calendar day only, without its time.
                var prices = await _tablePriceService.GetTablePrices(clubListing.LocationId, Model.CityId, Model.PartyDate.Date);
                foreach (var tablePrice in prices)
                {
                    // Each price gets the group's city, whose country was loaded just above.
                    tablePrice.City = Model.City;
                    // A price without a title is shown as a VIP table.
                    if (string.IsNullOrEmpty(tablePrice.Title))
                        tablePrice.Title = QuaveroRes.VIPTable;
                }
                // Cheapest first.
                TablePrices = prices.OrderBy(x => x.Price).ToList();
                // BookingType is read from Model, so the button's visibility is raised again once
                // Model is there.
                OnPropertyChanged(nameof(ShowRequestGuestListButton));
            }
            catch (System.Exception ex)
            {
                ReportError(ex);
            }
        }

        public ICommand SelectTableCommand => new RelayCommandWithArgsAsync<TablePrice>(async tablePrice =>
        {
            Model.IsTableBooking = true;
            Model.TablePriceType = tablePrice.Type;
            // The chosen price becomes the minimum spend that the pay step charges.
            Model.MinSpend = tablePrice.Price;
            await NextStepAfterTable();
        }, this);

        public ICommand RequestGuestListCommand => new RelayCommandAsync(async () =>
        {
            // Asking for the guest list switches the booking type as well, so later steps treat
            // the group as a guest list and not a table.
            Model.BookingType = BookingType.GuestList;
            Model.IsTableBooking = false;
            await NextStepAfterTable();
        }, this);

        private async System.Threading.Tasks.Task NextStepAfterTable()
        {
            // A package goes on with the steps after the head count and skips who is coming.
            if (Model.BookingType == BookingType.Package)
                await NextStep();
            else
                await Navigation.NavigateToAsync<GroupWhoViewModel>(Model);
        }
    }
}
