using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using System.Linq;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;

namespace Quavero.Mobile.Repositories
{
    public class FriendshipRepository : BaseRepository<Friendship>, IFriendshipRepository
    {
        public FriendshipRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService)
            : base(mobileClient, insightsService, dialogsService)
        {
        }

        protected override int PageSize => 1000;

        /// <summary>
        /// Profiles are cached by default so friend details can be read offline after this load.
        /// </summary>
        public async Task<IEnumerable<Friendship>> LoadFriendship(string userId, bool pullRemoteData, bool cacheUserProfiles = true)
        {
            var friendships = await GetAll(friendship => friendship.UserId == userId, pullRemoteData);
            if (cacheUserProfiles)
            {
                await UpsertUserProfilesToLocalDb(friendships);
            }
            return friendships;
        }

        public async Task<bool> AreUsersFriends(string userId_1, string userId_2, bool pullRemoteData = false)
        {
            var friendship = await GetFriendshipBetweenUsers(userId_1, userId_2, pullRemoteData);
            return friendship != null;
        }

        public async Task<Friendship> GetFriendshipBetweenUsers(string userId_1, string userId_2, bool pullRemoteData = false)
        {
            // The lookup runs in one direction only. A row from userId_2 to userId_1 does not
            // count, and soft-deleted rows are excluded.
            var friendships = await GetAll(x =>
                x.UserId == userId_1 && 
                x.FriendUserId == userId_2 &&
                !x.Deleted, pullRemoteData);
            return friendships?.FirstOrDefault();
        }

        /// <summary>
        /// The insert is skipped without any signal when a live friendship in this direction
        /// already exists. The check uses local data only, because pullRemoteData defaults to
        /// false.
        /// </summary>
        public override async Task InsertAsync(Friendship friendship, bool pushToRemote = true)
        {
            var areUsersFriends = await AreUsersFriends(friendship.UserId, friendship.FriendUserId);
            if (!areUsersFriends)
            {
                await base.InsertAsync(friendship, pushToRemote);
            }
        }

        private async Task UpsertUserProfilesToLocalDb(IEnumerable<Friendship> friendships)
        {
            // Friendships with no friend or no profile are left out.
            var profiles = friendships?.Where(x => x.Friend?.Profile != null).Select(x => x.Friend.Profile).ToList();
            if (profiles != null && profiles.Any())
            {
                var messagesAsJObjects = profiles.Select(x => JObject.FromObject(x)).ToList();
                await MobileClient.SyncContext.Store.UpsertAsync(
                    typeof(UserProfile).Name,
                    messagesAsJObjects, true)
                    .RetryOnException(10, 1);
            }
        }
    }
}
