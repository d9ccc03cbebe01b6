using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Repositories
{
	public class ClubPriceRepository : BaseRepository<ClubPrice>, IClubPriceRepository
    {
        public ClubPriceRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService)
            : base(mobileClient, insightsService, dialogsService)
        { }

        /// <summary>
        /// This defaults to pulling remote data, while the other getters make the caller choose.
        /// </summary>
        public Task<IEnumerable<ClubPrice>> GetPricesForClub(string clubId, bool pullRemoteData = true)
        {
            return GetAll(x => x.LocationId == clubId, pullRemoteData);
        }
    }
}
