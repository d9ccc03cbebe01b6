using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    public interface ITransactionService
    {
        /// <summary>
        /// The country whose currency the transaction is in: its group's city's, else the user's.
        /// </summary>
        Task<Country> GetTransactionCountry(string transactionId);
    }
}
