using System;
using System.Collections.Generic;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;

namespace Quavero.Mobile.Repositories
{
    public class EventRepository : BaseRepository<Event>, IEventRepository
    {
        public EventRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService)
            : base(mobileClient, insightsService, dialogsService)
        {
        }

        public async Task<Event> GetEventByDateAndClub(string adminId, DateTimeOffset date, string clubId, bool pullRemoteData)
        {
            // Compares the year, month and day of StartDate as stored, in its own offset, so the time
            // of day is ignored and the same instant stored with another offset may fall on a
            // different day.
            var evnts = await GetAll(evnt =>
            (
                evnt.StartDate.Year == date.Year &&
                evnt.StartDate.Month == date.Month &&
                evnt.StartDate.Day == date.Day &&
                evnt.LocationId == clubId &&
                evnt.AdminId == adminId
            ), pullRemoteData);

            // Returns only the first match, or null when the admin has no event at that club on
            // that day.
            return evnts.FirstOrDefault();
        }

        public async Task CacheChildrenItems(IEnumerable<Event> remoteItems)
        {
            try
            {
                // Materialised once so both upserts read the same list.
                var events = remoteItems.ToList();

                //  Cache passed offers
                await UpsertOffersToLocalDb(events);

                await UpsertOfferMessages(events);
            }
            catch (Exception ex)
            {
                // Failures are reported and swallowed, so callers never see them. If the offer
                // upsert throws, the messages are not cached either.
                ReportException(ex);
            }
        }

        private async Task UpsertOffersToLocalDb(List<Event> events)
        {
            // Skips null events and events without offers. Returns early when nothing is left.
            var offers = events?.Where(x => x?.Offers != null).SelectMany(x => x.Offers).ToList();
            if (offers != null && offers.Any())
            {
                var offersAsJObjects = offers.Select(JObject.FromObject).ToList();
                // The table name is the CLR type name, so it must match the table defined for
                // Offer. The true flag lets properties without a column be ignored.
                await MobileClient.SyncContext.Store.UpsertAsync(
                    typeof(Offer).Name,
                    offersAsJObjects, true)
                    .RetryOnException(10, 1);
            }
        }

        private async Task UpsertOfferMessages(List<Event> events)
        {
            var offers = events?.Where(x => x.Offers != null).SelectMany(x => x.Offers).ToList();
            var messages = offers?.Where(x => x.Messages != null).SelectMany(x => x.Messages);
            if (messages != null && messages.Any())
            {
                var offersAsJObjects = messages.Select(JObject.FromObject).ToList();
                await MobileClient.SyncContext.Store.UpsertAsync(
                    typeof(ChatMessage).Name,
                    offersAsJObjects, true)
                    .RetryOnException(10, 1);
            }
        }
    }
}
