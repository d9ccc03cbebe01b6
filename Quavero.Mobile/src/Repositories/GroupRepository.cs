#define GROUP_PAGING

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Mobile.Utils;
using Quavero.DTO.Responses;
using Newtonsoft.Json.Linq;
#if GROUP_PAGING
using Microsoft.WindowsAzure.MobileServices;
#endif

namespace Quavero.Mobile.Repositories
{
	public class GroupRepository : BaseRepository<Group>, IGroupRepository
	{
        private IApp _app;
        private IDateTimeResolver _dateTimeResolver;
#if GROUP_PAGING
        protected override int PageSize => 1000;
#endif
        public GroupRepository(
            IDateTimeResolver dateTimeResolver,
            IApp app,
            Services.IQuaveroMobileServiceClient mobileClient,
            Services.IInsightsService insightsService,
            Services.IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
            _app = app;
            _dateTimeResolver = dateTimeResolver;
        }        
#if GROUP_PAGING
        public async Task<Group> GetRemoteGroupAsync(string groupId)
        {
            if (OfflineMode)
            {
                return null;
            }

            return await MobileClient.GetTable<Group>().LookupAsync(groupId);
        }        
#endif

        public async Task<IEnumerable<Group>> GetAllNewGroups(string cityId, DateTimeOffset partyDate, bool pullBefore = false)
        {
            var groups = await GetAll(group => group.CityId == cityId && group.PartyDate >= partyDate, pullBefore, false, new Dictionary<string, string> { { "requestAllGroups", bool.TrueString } });

            return groups;
        }

        public async Task<Group> GetGroupByUserId(User user, DateTimeOffset partyDate, bool pullRemote = false, IDictionary<string, string> queryParameters = null)
        {
            var groups = await GetAll(x => x.AdminId == user.Id && x.PartyDate == partyDate && !x.Deleted, pullRemote, queryParameters: queryParameters);
            
            return groups.FirstOrDefault();
        }

        public async Task<List<Group>> GetGroupsByDate(DateTimeOffset partyDate, bool pullRemote = false)
        {
            var groups = await GetAll(x => x.PartyDate == partyDate, pullRemote);

            return groups.ToList();
        }

        public async Task<bool> CheckIfUserIsAlreadyOrganaizer(User user, DateTimeOffset partyDate)
        {
            var count = await Count(group => group.AdminId == user.Id && group.PartyDate == partyDate && !group.Deleted);

            return count > 0;
        }

        public async Task CacheChildrenItems(IEnumerable<Group> remoteItems)
        {
            try
            {
                var groups = remoteItems.ToList();
                await UpsertGroupsInvitationsToLocalDb(groups);
                await UpsertClubsRequestToLocalDb(groups);
                await UpsertOffersToLocalDb(groups);
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        public async Task<long> CountOfGroupsForTheDateAndCity(string cityId, DateTimeOffset partyDate, string promoterId)
        {
            Expression<Func<Group, bool>> groupSelectExpression = GetGroupsForTheDateAndCityQuery(cityId, partyDate, promoterId);
            var totalCount = await Count(groupSelectExpression);
            return totalCount;
        }

        public async Task<IEnumerable<Group>> GetGroupsForTheDateAndCity(string cityId, DateTimeOffset partyDate, string promoterId, bool pullRemote = false)
        {
            Expression<Func<Group, bool>> groupSelectExpression = GetGroupsForTheDateAndCityQuery(cityId, partyDate, promoterId);
            var groups = await GetAll(groupSelectExpression, pullRemote, queryParameters: new Dictionary<string, string> { { "requestAllGroups", bool.TrueString } });

            if (groups == null)
                return Enumerable.Empty<Group>();

            return groups;
        }

        public Expression<Func<Group, bool>> GetGroupsForTheDateAndCityQuery(string cityId, DateTimeOffset partyDate, string promoterId)
        {
            return x => x.CityId == cityId && x.PartyDate == partyDate && x.PromoterId == promoterId && !x.Deleted;
        }

        private async Task UpsertGroupsInvitationsToLocalDb(List<Group> groups)
        {
            var groupInvitations = groups?.Where(x => x?.Invitations != null).SelectMany(x => x.Invitations).ToList();

            if (!(groupInvitations?.Any() ?? false))
            {
                return;
            }

            var jObjectGroupInvitations = groupInvitations.Select(JObject.FromObject).ToList();
            await MobileClient.SyncContext.Store.UpsertAsync(nameof(GroupInvitation), jObjectGroupInvitations, true).RetryOnException(10, 1d);
        }

        private async Task UpsertClubsRequestToLocalDb(List<Group> groups)
        {
            var clubsRequest = groups?.Where(x => x?.RequestedListings != null)?.SelectMany(x => x.RequestedListings)?.ToList();

            if (!(clubsRequest?.Any() ?? false))
            {
                return;
            }

            var jObjectClubsRequest = clubsRequest.Select(JObject.FromObject).ToList();
            await MobileClient.SyncContext.Store.UpsertAsync(nameof(ClubRequest), jObjectClubsRequest, true).RetryOnException(10, 1d);
        }

        private async Task UpsertOffersToLocalDb(List<Group> groups)
        {
            var offers = groups?.Where(x => x?.Offers != null)?.SelectMany(x => x.Offers)?.ToList();

            if (!(offers?.Any() ?? false))
            {
                return;
            }

            var jObjectOffers = offers.Select(JObject.FromObject).ToList();
            await MobileClient.SyncContext.Store.UpsertAsync(nameof(Offer), jObjectOffers, true).RetryOnException(10, 1d);
        }

        private async Task UpsertGroupMessages(List<Group> groups)
        {
            var groupMessages = groups?.Where(x => x.Messages != null)?.SelectMany(x => x.Messages);

            if (!(groupMessages?.Any() ?? false))
            {
                return;
            }
            
            var jObjectOfferMessages = groupMessages.Select(JObject.FromObject).ToList();
            await MobileClient.SyncContext.Store.UpsertAsync(nameof(ChatMessage), jObjectOfferMessages, true).RetryOnException(10, 1d);
        }

        private async Task UpsertOfferMessages(List<Group> groups)
        {
            var offers = groups?.Where(x => x.Offers != null)?.SelectMany(x => x.Offers)?.ToList();

            var offerMessages = offers?.Where(x => x.Messages != null)?.SelectMany(x => x.Messages);

            if (!(offerMessages?.Any() ?? false))
            {
                return;
            }

            var jObjectOfferMessages = offerMessages.Select(JObject.FromObject).ToList();
            await MobileClient.SyncContext.Store.UpsertAsync(nameof(ChatMessage), jObjectOfferMessages, true).RetryOnException(10, 1d);
        }

        public async Task<List<Group>> GetAlsoGoingOutGroups()
        {
            List<Group> result;

            var cutoffTime = _dateTimeResolver.GetToday(-4);

            var user = _app.CurrentUser;
            if (user?.Profile?.Gender == Enum.Gender.Male)
            {
                var groups = await GetAll(group => group.IsPublicTableBooking && group.CityId == _app.CurrentCity.Id && group.PartyDate >= cutoffTime && group.GroupStatus == Enum.GroupStatus.WaitingForMoreMembers && group.BookingType == Enum.BookingType.NoTableBooking, true, false, new Dictionary<string, string> { { "requestAllGroups", bool.TrueString } });

                result = groups.Where(group => 
                    group.Invitations.All(x => x.ToProfile.Gender != Enum.Gender.Male) &&
                    group.Invitations.All(x => x.ToId != _app.CurrentUser.Id)
                    ).ToList();
            }
            else if (_app.CurrentUser?.Profile?.Gender == Enum.Gender.Female)
            {
                var groups = await GetAll(group => group.IsPublicTableBooking && group.CityId == _app.CurrentCity.Id && group.PartyDate >= cutoffTime && group.BookingType == Enum.BookingType.TableBooking, true, false, new Dictionary<string, string> { { "requestAllGroups", bool.TrueString } });

                result = groups.Where(group => 
                    group.Admin.Profile.Gender == Enum.Gender.Male &&
                    group.Invitations.All(x => x.ToId != _app.CurrentUser.Id)
                    ).ToList();
            }
            else
            {
                result = new List<Group>();
            }

            return result;
        }

        public async Task<List<Group>> GetGroupsWhereUserIsPart(DateTimeOffset partyDate, string userId = null)
        {
            userId = userId ?? _app.CurrentUser?.Id;
            var groups = await GetAll(x => x.PartyDate == partyDate);

            var groupsWhereUserIsPart = groups.ToList().Where(x => x.Invitations.Any(y => y.ToId == userId)).ToList();
            return groupsWhereUserIsPart;
        }

        public async Task<List<Group>> GetFutureGroups(bool pullRemote = false)
        {
            var today = _dateTimeResolver.GetTodayMin();

            var groups = await GetAll(x => x.PartyDate >= today && !x.Deleted, pullRemote);
            return groups.ToList();
        }
    }
}
