using System;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Caching.Cachers
{
	/// <summary>
	/// Caches the active cities at priority 24 and replaces the current city with a fresh copy.
	/// </summary>
	public class CityCacher : IDataCacher
	{
		#region Fields

		private readonly ICityRepository cityRepository;
		private readonly IApp app;

		#endregion

		#region Constructors

		public CityCacher(ICityRepository cityRepository, IApp app)
		{
			this.cityRepository = cityRepository;
			this.app = app;
		}

		#endregion

		#region Properties

		public int Order => (int)CachePriority.City;

		#endregion

		#region Public Methods

		public async Task Cache()
		{
			// Only cities with IsActive set are fetched.
			await this.cityRepository.GetAll (x => x.IsActive,pullRemote:true);
			// Skipped when no city is selected. If Get returns null, CurrentCity becomes null.
			if(this.app.CurrentCity!=null) {
				app.CurrentCity = await cityRepository.Get (this.app.CurrentCity.Id);				
			}
		}

		#endregion

	}
}
