using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface ICountryRepository : IRepository<Country>
    {
        /// <summary>
        /// pullBefore plays the role that pullRemoteData has in the other repositories.
        /// </summary>
        Task<IEnumerable<Country>> GetAllCountries(bool pullBefore);

        Task CacheCountries();
    }
}
