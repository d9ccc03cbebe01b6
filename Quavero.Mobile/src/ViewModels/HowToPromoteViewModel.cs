using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Promoter help text for the current city: per-guest costs, table fee and the city's currency
	/// symbol.
	/// </summary>
	public class HowToPromoteViewModel : TextViewModel
	{
		public HowToPromoteViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ICurrencyService currencyService)
			: base(app, dialogsService, navigationService, insightsService)
		{
			_currencyService = currencyService;
		}

		private readonly ICurrencyService _currencyService;

		public override async void Init(object args)
		{
			await ShowDescription();
		}

		/// <summary>
		/// The text is formatted twice so it shows at once with an empty currency symbol and is
		/// redone once the symbol has been fetched. App.CurrentCity must be set beforehand.
		/// </summary>
		private async Task ShowDescription()
		{
			var currencySymbol = string.Empty;

			Description = string.Format(QuaveroRes.HelpPageDescriptionForPromoter, 
			                            App.CurrentCity.Name,
			                            App.CurrentCity.CostBoy,
			                            App.CurrentCity.CostGirl,
			                            App.CurrentCity.CostModel,
			                            App.CurrentCity.TableFee, 
			                            currencySymbol);

			currencySymbol = await _currencyService.GetCurrencySymbol(App.CurrentCity);

			Description = string.Format(QuaveroRes.HelpPageDescriptionForPromoter,
				                        App.CurrentCity.Name,
										App.CurrentCity.CostBoy,
										App.CurrentCity.CostGirl,
										App.CurrentCity.CostModel,
										App.CurrentCity.TableFee,
										currencySymbol);
		}

		public ICommand SelectCityCommand
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					var selectedCity = await Navigation.NavigateToSingleSelection<CitySearchViewModel, Quavero.DTO.Responses.City>();

					if (selectedCity != null)
					{
						// The new city is stored and persisted before the other view models are
						// notified, so they read the new value when they refresh.
						CurrentCity = selectedCity;
						App.SetSetting(AppSettings.CurrentCity, selectedCity);

						Insights.TrackEvent("Guest WhatsOn CitySelected");

						Navigation.NotifyViewModel<UnseenGroupsViewModel>(this);
						Navigation.NotifyViewModel<WhatsOnViewModel>(this);
						Navigation.NotifyViewModel<CityClubsViewModel>(this);

						// Rebuilds the text for the new city, including that city's currency
						// symbol.
						await ShowDescription();
					}
				}, this);
			}
		}
	}
}
