using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using System;
using System.Linq;
using System.Linq.Expressions;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Repositories
{
	public class ClubRepository : BaseRepository<Club>, IClubRepository
	{
        public ClubRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService)
            : base(mobileClient, insightsService, dialogsService)
        { }

		protected override int PageSize => 50;

		public async Task<IEnumerable<Club>> GetClubsForCity(string cityId, bool pullRemoteData)
		{
			try
			{
				// Inactive clubs are left out even when they belong to the city.
				Expression<Func<Club, bool>> whereClause = club => club.CityId == cityId && club.IsActive;
				
				return await GetAll(whereClause, pullRemoteData);
			}
			catch (Exception ex)
			{
				// The error is reported and an empty list is returned, so a failure looks the same
				// as a city with no clubs.
				this.ReportException(ex);
			}

			return Enumerable.Empty<Club>();
		}
	}
}
