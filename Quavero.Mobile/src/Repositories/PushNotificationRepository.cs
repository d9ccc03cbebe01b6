using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class PushNotificationRepository : BaseRepository<PushNotification>, IPushNotificationRepository
    {
        public PushNotificationRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
            //Doing it local only so we can sync the tables with only data we need
            IsLocalOnly = true;
        }

        /// <summary>
        /// A notification counts as a duplicate when AdditionalData is equal. It is stamped with
        /// device-local time and always inserted without a push, whatever pushToRemote says.
        /// </summary>
        public override async Task InsertAsync(PushNotification entity, bool pushToRemote = true)
        {
            //only except pns that we have not added before
            if ((await GetAll(x => x.AdditionalData == entity.AdditionalData)).Any())
            {
                return;
            }

            entity.ReceivedDate = DateTimeOffset.Now;
            await base.InsertAsync(entity, false);
        }
    }
}
