using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IClubRepository : IRepository<Club>
    {
        /// <summary>
        /// Pass false to read only what is already cached.
        /// </summary>
        Task<IEnumerable<Club>> GetClubsForCity(string cityId, bool pullRemoteData);
    }
}
