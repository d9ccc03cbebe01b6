using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IClubPriceRepository : IRepository<ClubPrice>
    {
        /// <summary>
        /// Pulls remote data by default, unlike most loaders here where the flag is required.
        /// </summary>
        Task<IEnumerable<ClubPrice>> GetPricesForClub(string clubId, bool pullRemoteData = true);
    }
}
