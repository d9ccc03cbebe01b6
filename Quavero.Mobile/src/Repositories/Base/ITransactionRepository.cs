using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Repositories.Base
{
    public interface ITransactionRepository : IRepository<Transaction>
    {
        /// <summary>
        /// Cache transactions for a given user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        Task CacheTransactions(string userId);

        /// <summary>
        /// Takes no user id, unlike CacheTransactions, so the caller does not choose the user.
        /// </summary>
        Task<List<Transaction>> GetUserOpenFees();
    }
}
