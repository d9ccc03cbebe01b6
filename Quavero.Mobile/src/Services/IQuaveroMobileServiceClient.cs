using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// http://azure.microsoft.com/en-us/documentation/articles/app-service-mobile-xamarin-forms-get-started-offline-data/
    /// </summary>
    public interface IQuaveroMobileServiceClient : IMobileServiceClient
    {
        /// <summary>
        /// Takes the database file name and the insights service used alongside setup.
        /// </summary>
        Task InitLocalDatabaseAsync(string databaseName, IInsightsService insightsService);

        Task PurgeQueryIds();

        Task PurgeGroupQueryIds();

        /// <summary>
        /// Clears the whole local database, wider than the two query id purges above.
        /// </summary>
        Task PurgeDatabaseAsync();

        /// <summary>
        /// Tells wether the user is logged in or not
        /// </summary>
        bool IsLoggedIn { get; set; }
    }
}
