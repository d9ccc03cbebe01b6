using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Threading;

using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Res;

using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// First-run city picker. Choosing a city stores it on App and switches to the guest main page.
	/// </summary>
	public class InitialCitySelectionViewModel : SingleSelectionViewModel<City>
	{
		private readonly ICacheService _cacheService;

		private string _searchTermLocal;
		public string SearchTermLocal
		{
			get
			{
				return _searchTermLocal;
			}
			set
			{
				if (string.Equals(_searchTermLocal, value))
					return;

				_searchTermLocal = value;

				OnPropertyChanged(nameof(Search));
				OnPropertyChanged();
			}
		}

		private ObservableCollection<City> _cities;
		public ObservableCollection<City> Cities
		{
			get
			{
				return _cities;
			}
			set
			{
				if (Equals(_cities, value))
					return;

				_cities = value;
				OnPropertyChanged("ShowEmptyView");
				OnPropertyChanged("Search");
				OnPropertyChanged();
			}
		}

		public InitialCitySelectionViewModel(ICityRepository cityRepository, 
			IApp app, 
			IDialogsService dialogsService, 
			INavigationService navigationService, 
			IInsightsService insightsService,
			ICacheService cacheService)
			: base(cityRepository, app, dialogsService, navigationService, insightsService)
		{
			AutoSearchOnType = true;
			PageSize = 100;
			// Starts as refreshing so the empty view stays hidden until the first load has
			// finished.
			IsRefreshing = true;
			_cacheService = cacheService;
		}

		public bool ShowEmptyView
		{
			get
			{
				// Hidden while a load is running, so an empty list during loading does not show
				// the empty view.
				return Cities != null && Cities.Count == 0 && !IsRefreshing;
			}
		}

		public override async Task ProcessDataAsync(CancellationToken cancellationToken)
		{
			await base.ProcessDataAsync(cancellationToken);
			Cities = OfferedCities().ToObservableCollection();
		}

		/// <summary>
		/// With no server items the pre-cached cities are offered. Otherwise only active ones are
		/// offered, sorted by name.
		/// </summary>
		private IEnumerable<City> OfferedCities()
		{
			if (Items == null)
				return Enumerable.Empty<City>();
			if (Items.Count == 0)
				return PreCachedCities.Cities.OrderBy((a) => a.Name);
			return Items.Where(c => c.IsActive).OrderBy((a) => a.Name);
		}


		protected override async Task ItemTappedAsync(City item)
		{
			// The city is stored before the main page is swapped and caching starts, so both see
			// the choice through App.CurrentCity.
			App.CurrentCity = item;
			Navigation.SetMainViewModel<NonLoggedGuestMainViewModel>();
			// Caching is awaited only after navigation, so the new main page is not held back by
			// it.
			await _cacheService.CacheInitialClubListings();
			await _cacheService.CacheClubs();
		}

		public ICommand Search
		{
			get
			{
				return new RelayCommandWithArgs<object>(args =>
				{
					if (!string.IsNullOrWhiteSpace(SearchTermLocal))
					{
						// Filters the full offered list, ignoring case, so each non-blank term
						// is applied afresh.
						Cities = OfferedCities().Where(t => t.Name.ToUpper().Contains(SearchTermLocal.ToUpper())).ToObservableCollection();

					}
					else
					{
						// A blank term resets the list to the full offered list, sorted by name.
						if (Items != null)
						{
							Cities = OfferedCities().ToObservableCollection();

						}
						else
						{
							Cities = new ObservableCollection<City>();

						}

					}
				});
			}
		}

		protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == nameof(SearchTermLocal))
			{
				// A term change cancels any in-flight load before filtering, even when auto-search
				// is off.
				if (Cts != null)
				{
					Cts.Cancel();
				}
				if (!AutoSearchOnType)
					return;

				Search.Execute(SearchTermLocal);
			}
		}
	}
}
