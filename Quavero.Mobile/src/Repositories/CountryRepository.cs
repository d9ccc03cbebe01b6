using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using System;
using Quavero.Mobile.Services;
using Quavero.Enum;

namespace Quavero.Mobile.Repositories
{
	public class CountryRepository : BaseRepository<Country>, ICountryRepository
	{
        public CountryRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService)
            : base(mobileClient, insightsService, dialogsService)
        { }

		public async Task CacheCountries()
        {
            if (OfflineMode)
                return;
            
            try
            {
				// The query name identifies this pull of the country table.
				string queryName = "Countries";
				var query = LocalTable.CreateQuery();
				// A default CancellationToken can never be cancelled, so the pull runs to
				// completion or failure.
				await this.PullAsync(queryName, query, new System.Threading.CancellationToken(), new PullOptions());
            }
            catch (System.Exception ex)
            {
                // A failed pull leaves the local countries as they were and is reported at Message
                // severity.
                InsightsService.ReportException(ex, Severity.Message);
            }
		}

        public async Task<IEnumerable<Country>> GetAllCountries(bool pullBefore)
        {
            // A null filter returns every country.
            return await this.GetAll(null, pullBefore);
        }
	}
}
