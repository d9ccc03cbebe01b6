using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class UserRepository : BaseRepository<User>, IUserRepository
    {
        private IApp _app;
        public UserRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService,IDialogsService dialogsService, IApp app) : base(mobileClient, insightsService, dialogsService)
        {
            _app = app;
        }

        public async Task<User> LoadUserByProfile(string userProfileId, bool pullRemoteData)
        {
            Expression<Func<User, bool>> predicate = user => user.ProfileId == userProfileId;
            return (await GetAll(predicate, pullRemoteData)).FirstOrDefault();
        }

        public async Task<User> GetLoggedInUser(OS os, string appVersion, string openUrl = null)
        {
            // Offline, returns null without touching the local store, so callers must handle null.
            if (OfflineMode)
            {
                return null;
            }

            // cityId is sent as null when no city is selected.
            var user = await MobileClient.GetTable<User>().LookupAsync("me",new Dictionary<string,string>{
                { "openUrl", openUrl ?? string.Empty },
                { "os", os.ToString() },
                { "appVersion", appVersion },
                { "cityId", _app.CurrentCity?.Id }
            });
            
            // Caches the user and its profile straight into the local store so later local queries
            // find them. This assumes user.Profile is set.
            await UpsertAsync(typeof(User).Name, new[] { JObject.FromObject(user) }, true);
            await UpsertAsync(typeof(UserProfile).Name, new[] { JObject.FromObject(user.Profile) }, true);
            return user;
        }
    }
}
