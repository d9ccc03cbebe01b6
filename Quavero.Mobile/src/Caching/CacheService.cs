using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Quavero.Mobile.Caching.Cachers;
using Quavero.Mobile.Services;
using Quavero.Enum;

namespace Quavero.Mobile.Caching
{
    public class CacheService : ICacheService
    {
        private readonly IEnumerable<IDataCacher> dataCachers;
        private readonly IInsightsService insightsService;

        public CacheService(IEnumerable<IDataCacher> dataCachers, IInsightsService insightsService)
        {
            this.insightsService = insightsService;
            this.dataCachers = dataCachers;
        }

        /// <summary>
        /// ClubListingCacher is never run here; it runs only through CacheInitialClubListings.
        /// Auto-login skips chat messages and a normal login skips cities. The remaining cachers
        /// run one at a time in ascending Order.
        /// </summary>
        public async Task CacheData(bool isAutoLogin = false)
        {
            var dataCachersToUse = dataCachers.Where(x => !(x is ClubListingCacher));
            if(isAutoLogin)
                dataCachersToUse = dataCachersToUse.Where(x => !(x is ChatMessageCacher));
            else
                dataCachersToUse = dataCachersToUse.Where(x => !(x is CityCacher));

            // Each cacher finishes before the next starts. Cachers with equal Order keep their
            // registration order.
            foreach (var cacher in dataCachersToUse.OrderBy(x => x.Order))
                await PerformCaching(cacher);
        }

        private async Task PerformCaching(IDataCacher dataCacher)
        {
            var name = dataCacher.GetType().ToString();
            // A failing cacher is reported and the loop moves on, so one failure does not stop the
            // rest. The single-cacher methods below do not catch, so their exceptions reach the
            // caller.
            try
            {
                var stopwatch = Stopwatch.StartNew();
                await dataCacher.Cache();
                stopwatch.Stop();
            }
            catch (System.Exception fail)
            {
                insightsService.ReportException(fail);
            }

            return;
        }

        public async Task CacheCities()
        {
            // Uses the first registered match. If none is registered, this does nothing.
            var cacher = dataCachers.FirstOrDefault(x => x is CityCacher);
            if (cacher != null)
                await cacher.Cache();
        }

        public async Task CacheMessages()
        {
            var cacher = dataCachers.FirstOrDefault(x => x is ChatMessageCacher);
            if (cacher != null)
                await cacher.Cache();
        }

        public async Task CacheTransactions()
        {
            var cacher = dataCachers.FirstOrDefault(x => x is TransactionCacher);
            if (cacher != null)
                await cacher.Cache();
        }

        public async Task CacheInitialClubListings()
        {
            var cacher = dataCachers.FirstOrDefault(x => x is ClubListingCacher);
            if (cacher != null)
                await cacher.Cache();
        }

        public async Task CacheClubs()
        {
            var cacher = dataCachers.FirstOrDefault(x => x is ClubCacher);
            if (cacher != null)
                await cacher.Cache();
        }

        public async Task CacheMessages(string chatRoomId)
        {
            // Only ChatMessageCacher has the overload that syncs a single room.
            var messageCacher = dataCachers.FirstOrDefault(x => x is ChatMessageCacher) as ChatMessageCacher;
               if(messageCacher != null)
                await messageCacher.Cache(chatRoomId);
        }
    }
}
