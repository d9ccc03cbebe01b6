using System.Linq.Expressions;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface ICityRepository : IRepository<City>
    {
        /// <summary>
        /// Takes no argument, so the implementation decides which city is the default.
        /// </summary>
        Task<City> GetDefaultCity();
    }
}
