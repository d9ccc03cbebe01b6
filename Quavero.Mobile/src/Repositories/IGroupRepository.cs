using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Quavero.Enum;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface IGroupRepository : IRepository<Group>
    {
        /// <summary>
        /// Takes a group id and reads the server copy, not the cache.
        /// </summary>
        Task<Group> GetRemoteGroupAsync(string groupId);

        /// <summary>
        /// Get groups for a specific city in which a certain date when offers can be applied
        /// </summary>
        /// <param name="cityId"></param>
        /// <param name="partyDate"></param>
        /// <param name="pullBefore"></param>
        /// <returns></returns>
        Task<IEnumerable<Group>> GetAllNewGroups(string cityId, DateTimeOffset partyDate, bool pullBefore = false);

        /// <summary>
        /// Cache child items of groups like clubrequests, offers and group img url
        /// Used for offline mode 
        /// </summary>
        /// <param name="remoteItems"></param>
        /// <returns></returns>
        Task CacheChildrenItems(IEnumerable<Group> remoteItems);

        /// <summary>
        /// Get the group for the specified user
        /// </summary>
        /// <param name="user"></param>
        /// <param name="partyDate"></param>
        /// <param name="pullRemote"></param>
        /// <param name="queryParameters"></param>
        /// <returns></returns>
        Task<Group> GetGroupByUserId(User user, DateTimeOffset partyDate, bool pullRemote = false, IDictionary<string,string> queryParameters = null);

        /// <summary>
        /// pullRemote defaults to false here and in GetFutureGroups, so both read the cache unless
        /// asked.
        /// </summary>
        Task<List<Group>> GetGroupsByDate(DateTimeOffset partyDate, bool pullRemote = false);

        Task<bool> CheckIfUserIsAlreadyOrganaizer(User user, DateTimeOffset partyDate);

        /// <summary>
        /// Counts without loading rows; long matches the return type of IRepository.Count.
        /// </summary>
        Task<long> CountOfGroupsForTheDateAndCity(string cityId, DateTimeOffset partyDate, string promoterId);

        Task<IEnumerable<Group>> GetGroupsForTheDateAndCity(string cityId, DateTimeOffset partyDate, string promoterId, bool pullRemote = false);

        /// <summary>
        /// Returns the filter as an expression so callers can pass it to Count or GetAll; keep it
        /// in step with the two methods above.
        /// </summary>
        Expression<Func<Group, bool>> GetGroupsForTheDateAndCityQuery(string cityId, DateTimeOffset partyDate, string promoterId);

        Task<List<Group>> GetAlsoGoingOutGroups();

        /// <summary>
        /// userId is optional and defaults to null.
        /// </summary>
        Task<List<Group>> GetGroupsWhereUserIsPart(DateTimeOffset partyDate, string userId = null);

        Task<List<Group>> GetFutureGroups(bool pullRemote = false);
    }
}
