using System;
using System.Threading.Tasks;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;

namespace Quavero.Mobile.Caching.Cachers
{
	/// <summary>
	/// Loads the current city's clubs into the cache at priority 20. It then tells the city clubs
	/// view model to refresh from local data.
	/// </summary>
	public class ClubCacher : IDataCacher
	{
		#region Fields

		private readonly IClubRepository clubRepository;
		private readonly IApp app;
		private readonly INavigationService navigationService;

		#endregion

		#region Constructors

		public ClubCacher(IClubRepository clubRepository, IApp app, INavigationService navigationService)
		{
			this.clubRepository = clubRepository;
			this.app = app;
			this.navigationService = navigationService;
		}

		#endregion

		#region Properties

		public int Order => (int)CachePriority.Club;

		#endregion

		#region Public Methods

		public async Task Cache()
		{
			// When the app or the current city is null, nothing is loaded and no notification is
			// sent.
			if (this.app?.CurrentCity != null) {
				await this.clubRepository.GetClubsForCity (this.app.CurrentCity.Id, true);
				// Sent after the await, so the view model refreshes only once the cache is filled.
				this.navigationService.NotifyViewModel<CityClubsViewModel> (this, ViewModelNotificationType.LocalRefresh);
			}
		}

		#endregion

	}
}
