/*
 * Reads club listings by city, by club, or by club and day through the base repository's GetAll,
 * which takes a filter expression and a flag for pulling remote data first. The day queries share
 * one window, running from the given start to one second before the next day. CacheClubListings
 * queries the remote table directly and upserts a capped, featured-first batch into the local
 * store. It does nothing for a blank city or in offline mode.
 */
using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using System;
using System.Linq;
using System.Linq.Expressions;
using Quavero.Mobile.Services;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Caching;

namespace Quavero.Mobile.Repositories
{
	public class ClubListingRepository : BaseRepository<ClubListing>, IClubListingRepository
	{
        private ICachedImageService _cacheImageService;

		protected override int PageSize => 100;

        public ClubListingRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService, 
		                             ICachedImageService cacheImageService)
			: base(mobileClient, insightsService, dialogsService)
        {
            _cacheImageService = cacheImageService;
        }

		public async Task<IEnumerable<ClubListing>> GetClubListings(string cityId, DateTimeOffset partyDate, bool pullRemoteData)
		{
			// The end is one second before the next day starts, so the inclusive bound covers the
			// whole day: a 00:00:00 start gives a 23:59:59 end.
			DateTimeOffset partyEndDate = partyDate.AddDays(1).AddSeconds(-1);

			var clubListings = await GetAll(x => 
				x.CityId == cityId &&
				x.Date >= partyDate &&
				x.Date <= partyEndDate,
				pullRemoteData);

			return clubListings;
        }

        public async Task<IEnumerable<ClubListing>> GetClubListingForClub(string clubId, bool pullRemoteData)
        {
            // The club's nights from today on.
            var today = new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero);

            // Today is midnight UTC, so near local midnight it can fall on the user's previous or
            // next calendar day, and listings earlier on that UTC day are still returned.
            return await GetAll(x => x.LocationId == clubId && x.Date >= today, pullRemoteData);
        }

        /// <summary>
        /// Uses the same one-day window as GetClubListings, but matches on the club's LocationId
        /// instead of the city.
        /// </summary>
        public async Task<IEnumerable<ClubListing>> GetClubListingForClub(string clubId, DateTimeOffset partyDate, bool pullRemoteData)
		{
			DateTimeOffset partyEndDate = partyDate.AddDays(1).AddSeconds(-1);

			var clubListings = await GetAll(x =>
				x.LocationId == clubId &&
				x.Date >= partyDate &&
				x.Date <= partyEndDate,
				pullRemoteData);

			return clubListings;
		}

		public async Task CacheClubListings(string cityId, DateTimeOffset startDate, DateTimeOffset endDate)
		{
			// A blank city caches nothing.
			if(string.IsNullOrWhiteSpace(cityId)) 
                return;
            
            // Offline mode skips the remote query entirely, so the cache is left as it is.
            if (OfflineMode)
                return;
            
            try
            {
                // Only 25 listings in the range are cached per call, featured ones first and then
                // the earliest. Any others in the range are not stored.
                var clubListingItems = await RemoteTable.Where(x =>
                                    x.CityId == cityId &&
                                    x.Date >= startDate &&
                                    x.Date <= endDate)
                               .OrderByDescending(x => x.IsFeatured)
                               .ThenBy(x => x.Date)
                               .Take(25)
                               .ToCollectionAsync();
                
                // Writes the fetched batch into the local cache.
                await this.UpsertToCache(clubListingItems.ToArray());
            }
            catch (Exception ex)
            {
                // Failures are reported and swallowed, so the call completes for the caller
                // whether or not anything was cached.
                InsightsService.ReportException(ex);
            }
		}
	}
}
