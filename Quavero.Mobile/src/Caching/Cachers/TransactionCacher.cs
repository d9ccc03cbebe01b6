using System.Threading.Tasks;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Caching.Cachers
{
    /// <summary>
    /// Caches transactions for the current user at priority 23, between surveys (22) and cities
    /// (24).
    /// </summary>
    public class TransactionCacher : IDataCacher
    {
        #region Fields

        private readonly ITransactionRepository _transactionRepository;
        private readonly INavigationService _navigationService;
        private readonly IApp _app;

        #endregion

        #region Properties

        public int Order => (int)CachePriority.Transaction;

        #endregion

        #region Constructors

        public TransactionCacher(ITransactionRepository transactionRepository, IApp app, INavigationService navigationService)
        {
            _transactionRepository = transactionRepository;
            _navigationService = navigationService;
            _app = app;
        }

        #endregion

        #region Public Methods

        public async Task Cache()
        {
            // Skipped when the app or the current user is null, since the user's id is needed.
            if(_app != null && _app.CurrentUser != null)
            {
                await _transactionRepository.CacheTransactions(_app.CurrentUser.Id);
            }
        }

        #endregion
    }
}
