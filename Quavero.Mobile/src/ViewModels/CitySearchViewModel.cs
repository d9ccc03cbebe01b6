using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using Quavero.Res;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// City picker used after start-up. The result is returned through SingleSelectionResult rather
	/// than stored on App.
	/// </summary>
	public class CitySearchViewModel : SingleSelectionViewModel<City>
	{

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

				// Search is raised before the term itself, and the term change then runs the
				// search through OnPropertyChanged.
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

		public CitySearchViewModel(ICityRepository cityRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(cityRepository, app, dialogsService, navigationService, insightsService)
		{
			AutoSearchOnType = true;
			PageSize = 100;
		}

		public bool ShowEmptyView
		{
			get
			{
				return Cities != null && Cities.Count == 0;
			}
		}

		public override async Task ProcessDataAsync(CancellationToken cancellationToken)
		{
			await base.ProcessDataAsync(cancellationToken);
			Cities = OfferedCities().ToObservableCollection();
		}


		/// <summary>
		/// When the server returned no items, the built-in pre-cached list is offered. Otherwise
		/// only active cities are offered. Both are sorted by name.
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
			// A null Validate accepts every city.
			var canSelect = Validate == null || await Validate(item);
			if (canSelect)
			{
				SingleSelectionResult = item;
				// The selection is finished before the page is popped. A modal page is popped as a
				// modal.
				Finish();

				if (PopAfterSelection)
				{
					if (Options != null && Options.IsPageModal)
						await Navigation.PopModalAsync();
					else
						await Navigation.PopAsync();
				}
			}
		}

		public ICommand Search
		{
			get
			{
				return new RelayCommandWithArgs<object>(args =>
				{
					// Case-insensitive match against the full list of cities, so each non-blank
					// term filters from the start.
					if (!string.IsNullOrWhiteSpace(SearchTermLocal))
					{
						Cities = OfferedCities().Where(t => t.Name.ToUpper().Contains(SearchTermLocal.ToUpper())).ToObservableCollection();

					}
					else
					{
						
						// A blank term resets the list to the full list of cities, sorted by name.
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
		public ICommand VoteForCity => new RelayCommandAsync(async () =>
		{
			await Navigation.NavigateToAsync<SendFeedbackViewModel>(QuaveroRes.VoteForOtherCity);
		});

		protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == nameof(SearchTermLocal))
			{
				// Any term change cancels an in-flight load, even when AutoSearchOnType is off.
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
