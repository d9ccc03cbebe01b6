using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface IEventRepository : IRepository<Event>
    {
        /// <summary>
        /// Returns one event, not a list, for the given admin, date and club.
        /// </summary>
        Task<Event> GetEventByDateAndClub(string adminId, DateTimeOffset date, string clubId, bool pullRemoteData = false);

        /// <summary>
        /// Cache child items of events like clubsupport features, artist and experiencetypes
        /// Used for offline mode 
        /// </summary>
        /// <param name="remoteItems"></param>
        /// <returns></returns>
        Task CacheChildrenItems(IEnumerable<Event> remoteItems);
    }
}
