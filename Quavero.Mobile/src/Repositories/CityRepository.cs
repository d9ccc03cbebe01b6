/*
 * Finds the default city by reading active cities through the shared repository base, refreshing
 * from the remote store first, then picking one in memory by exact name match.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System.Linq.Expressions;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;

namespace Quavero.Mobile.Repositories
{
    public class CityRepository : BaseRepository<City>, ICityRepository
    {
        public CityRepository(IQuaveroMobileServiceClient mobileClient,
            IInsightsService insightsService,
            IDialogsService dialogsService)
            : base(mobileClient, insightsService, dialogsService)
        {
        }

        protected override int PageSize => 100;

        public async Task<City> GetDefaultCity()
        {
            // Pulls remote data before it reads active cities.
            var cities = await GetAll(x => x.IsActive, true, false);
            // Returns null when no active city is named exactly "London".
            var london = cities?.FirstOrDefault(x => x.Name == "London");
            // If GetAll returns null, the null-conditional call also gives null; if several active
            // cities are named London, the first in GetAll's order wins.
            return london;
        }
    }
}
