using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// This is an example of a data service that provides functionality to the app
    /// </summary>
    /// <remarks>
    /// This may wrap a MobileServiceClient or other service
    /// </remarks>
    public interface IDataService
    {
        /// <summary>
        /// Takes the provider token as a JObject, the shape
        /// ILoginService.FormatProviderAccessTokenAsJObject produces.
        /// </summary>
        Task<MobileServiceUser> LoginAsync(JObject externalAccessToken);

        Task<IQueryResultEnumerable<Event>> GetEventsAsync();

        Task<UserProfile> GetUserProfileAsync();

        Task SyncDataAsync();
    }
}
