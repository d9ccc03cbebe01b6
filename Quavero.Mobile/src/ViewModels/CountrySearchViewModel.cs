using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Lets the user pick one country. After loading, only active countries are listed, and typing
    /// filters that list locally.
    /// </summary>
    public class CountrySearchViewModel : SingleSelectionViewModel<Country>
    {
        private string _searchTermLocal;
        private ObservableCollection<Country> _countries;

        public string SearchTermLocal
        {
            get => _searchTermLocal;
            set
            {
                if (string.Equals(_searchTermLocal, value, StringComparison.Ordinal)) return;
                _searchTermLocal = value;
                // Search is notified before SearchTermLocal. The SearchTermLocal notification then
                // reaches the override below, which cancels pending work and re-filters.
                OnPropertyChanged(nameof(Search));
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Country> Countries
        {
            get => _countries;
            set
            {
                if (Equals(_countries, value)) return;
                _countries = value;
                OnPropertyChanged(nameof(Search));
                OnPropertyChanged();
            }
        }

        public CountrySearchViewModel(ICountryRepository countryRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
                    : base(countryRepository, app, dialogsService, navigationService, insightsService)
        {
            // With this on, every change to SearchTermLocal re-runs Search through
            // OnPropertyChanged.
            AutoSearchOnType = true;
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            await base.ProcessDataAsync(cancellationToken);

            // The base call fills Items; inactive countries are dropped from the initial list.
            Countries = new ObservableCollection<Country>(Items.Where(c => c.IsActive));
        }

        protected override async Task ItemTappedAsync(Country item)
        {
            // The result is set before Finish so that whoever awaits the selection sees it. The
            // page is popped only when PopAfterSelection is set.
            SingleSelectionResult = item;
            Finish();

            if (!PopAfterSelection) return;
            await Navigation.PopAsync();
        }

        public ICommand Search => new RelayCommandWithArgs<object>(args =>
        {
            // The match ignores case because both sides are upper-cased, so "fra" matches
            // "France". A null, empty or whitespace-only term skips filtering.
            Countries = !string.IsNullOrWhiteSpace(SearchTermLocal)
                ? new ObservableCollection<Country>(Items.Where(t => t.IsActive && t.Name.ToUpper().Contains(SearchTermLocal.ToUpper())))
                : new ObservableCollection<Country>(Items.Where(t => t.IsActive));
        });

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != nameof(SearchTermLocal)) return;

            // Cts is cancelled on every term change, even when AutoSearchOnType is off.
            Cts?.Cancel();
            if (!AutoSearchOnType) return;
            // The argument is not read; the filter always uses SearchTermLocal.
            Search.Execute(SearchTermLocal);
        }
    }
}
