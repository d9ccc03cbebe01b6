using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IClubListingRepository : IRepository<ClubListing>
    {
        Task<IEnumerable<ClubListing>> GetClubListingForClub(string clubId, bool pullRemoteData);

        /// <summary>
        /// Returns nothing; it only fills the cache for the date range, and GetClubListings reads
        /// the listings back.
        /// </summary>
        Task CacheClubListings(string cityId, DateTimeOffset startDate, DateTimeOffset endDate);

        Task<IEnumerable<ClubListing>> GetClubListings(string cityId, DateTimeOffset partyDate, bool pullRemoteData);

        /// <summary>
        /// Differs from the overload above only by partyDate.
        /// </summary>
        Task<IEnumerable<ClubListing>> GetClubListingForClub(string clubId, DateTimeOffset partyDate, bool pullRemoteData);
    }
}
