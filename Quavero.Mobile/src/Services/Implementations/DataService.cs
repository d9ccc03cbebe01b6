using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// The backend's own calls over the Mobile Apps client: the login with a provider's token, the
    /// events, the user's profile and the sync.
    /// </summary>
    public class DataService : IDataService
    {
        private readonly IApp _app;
        private readonly IQuaveroMobileServiceClient _mobileClient;

        public DataService(IApp app, IQuaveroMobileServiceClient mobileClient)
        {
            _app = app;
            _mobileClient = mobileClient;
        }

        /// <summary>
        /// POST /.auth/login/{provider} with the token; the provider is the one the login stored
        /// (AppSettings.AzureLoginProvider). Returns the backend's session.
        /// </summary>
        public async Task<MobileServiceUser> LoginAsync(JObject externalAccessToken)
        {
            var provider = _app.GetSetting(AppSettings.AzureLoginProvider, LoginProvider.None).ToString().ToLowerInvariant();
            var response = (await _mobileClient.InvokeApiAsync("/.auth/login/" + provider, externalAccessToken, HttpMethod.Post, null))
                .ToObject<AzureAccessTokenResponse>();
            return new MobileServiceUser(response.User.UserId) { MobileServiceAuthenticationToken = response.AccessToken };
        }

        public async Task<IQueryResultEnumerable<Event>> GetEventsAsync()
        {
            return (IQueryResultEnumerable<Event>)await _mobileClient.GetTable<Event>().CreateQuery().IncludeTotalCount().ToEnumerableAsync();
        }

        public Task<UserProfile> GetUserProfileAsync()
        {
            return _mobileClient.GetTable<UserProfile>().LookupAsync(_app.CurrentUser.ProfileId);
        }

        public Task SyncDataAsync()
        {
            return _mobileClient.SyncContext.PushAsync();
        }
    }
}
