using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.DTO.Responses;
using Quavero.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Res;
using Quavero.Mobile.Enums;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Edits the country code of a phone contact and hands the model back through Result on save.
    /// </summary>
    public class SelectCountryCodeViewModel : AddEditViewModel<PhoneContactFriendship>
    {
        #region Properties
        private string countryCode;
        public string CountryCode
        {
            get
            {
                return countryCode;
            }

            set
            {
                if (string.Equals(countryCode, value, StringComparison.Ordinal))
                    return;

                countryCode = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructor
        public SelectCountryCodeViewModel(
           IPhoneContactRepository phoneContactRepository,
           IApp app,
           IDialogsService dialogsService,
           INavigationService navigationService,
           IInsightsService insightsService) : base(phoneContactRepository, app, dialogsService, navigationService, insightsService)
        {
        }
        #endregion

        #region Methods
        public ICommand PickCountry
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var country =
                        await Navigation.NavigateToSingleSelection<CountrySearchViewModel, Country>(
                            new SingleSelectionOptions<Country>());

                    if (country != null)
                    {
                        // The picked country fills both the code field and Model.Country. On save,
                        // the code field overwrites the country's TelephoneCode.
                        CountryCode = country.TelephoneCode;
                        Model.Country = country;
                    }
                }, this);
            }
        }

        public override async Task SaveChangesAsync()
        {
            // The code must parse as an integer from 1 to 999. A leading sign is allowed, so "44"
            // and "+44" pass, while "0", "1000" and "" fail.
            if (!ValidateContryCode(CountryCode))
            {
                Dialogs.Alert("Please input correct country code!");
                return;
            }

            if (Model.Country == null)
            {
                // Default country when none was picked. Its TelephoneCode is replaced by
                // CountryCode on the next line.
                Model.Country = new Country
                {
                    PhoneDigits = 10,
                    TelephoneCode = "+44"
                };
            }

            Model.Country.TelephoneCode = CountryCode;

            // Result is filled before the pop, so the caller sees Saved.
            Result.Status = AddEditResultStatus.Saved;
            Result.Model = Model;
            await Navigation.PopAsync();
        }

        private bool ValidateContryCode(string code)
        {
            int codeInt;
            if (!int.TryParse(code, out codeInt))
            {
                return false;
            }

            return (codeInt > 0) && (codeInt <=999);
        }

        public override Task RefreshAsync()
        {
            // There is no data to load for this page.
            return Task.FromResult<int>(0);
        }
        #endregion
    }
}
