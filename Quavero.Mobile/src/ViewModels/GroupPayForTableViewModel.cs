using System.Collections.Generic;
using System.Windows.Input;
using Quavero.DTO.Extensions;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The table's price, paid by card. The group is stored first, as the payment is for it; the
    /// wizard ends when the payment goes through, and stays here when it does not.
    /// </summary>
    public class GroupPayForTableViewModel : GroupWizardViewModel
    {
        private readonly IUserProfileRepository _userProfileRepository;
        private readonly ICountryRepository _countryRepository;
        /// <summary>
        /// Set once the group is stored, so tapping pay again after a failed or cancelled payment
        /// does not store the group a second time.
        /// </summary>
        private bool _isSaved;

        public GroupPayForTableViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IUserProfileRepository userProfileRepository,
            ICountryRepository countryRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _userProfileRepository = userProfileRepository;
            _countryRepository = countryRepository;
        }

        /// <summary>
        /// Null until Model is set. Until the country is loaded, the price is formatted with a null
        /// culture and symbol; OnStart raises the change again once it is.
        /// </summary>
        public string TableBookingRequiredPayment => Model == null ? null
            : $"{QuaveroRes.TableBooking}: {Model.MinSpend.ToCurrency(Model.City.Country?.CultureInfo, Model.City.Country?.CurrencySymbol)}";

        /// <summary>
        /// This is async void, so nothing awaits it, and an exception from the country load is not
        /// passed to the caller.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();
            // Loaded here so the price can show in the country's currency.
            if (Model.City.Country == null)
                Model.City.Country = await _countryRepository.Get(Model.City.CountryId);
            OnPropertyChanged(nameof(TableBookingRequiredPayment));
        }

        public ICommand PayNowCommand => new RelayCommandAsync(async () =>
        {
            // The group is stored before paying, so GroupId below refers to a stored group.
            if (!_isSaved)
            {
                await SaveGroup(_userProfileRepository);
                _isSaved = true;
            }

            // The country is loaded again if pay is tapped before OnStart has finished loading it.
            var country = Model.City.Country ?? await _countryRepository.Get(Model.City.CountryId);
            var payment = await Navigation.NavigateToPayment(new PaymentPageRequest
            {
                PaymentItems = new List<PaymentItem>
                {
                    new PaymentItem { Description = QuaveroRes.TableBooking, Value = Model.MinSpend, Country = country }
                },
                Country = country,
                GroupId = Model.Id,
                GroupInfo = Model.ToString()
            });

            // A null result or a failed payment leaves the wizard on this page, so the user can
            // pay again without the group being stored again.
            if (payment != null && payment.Success)
                FinishWizard();
        }, this);
    }
}
