using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class GlobalSettingRepository : BaseRepository<GlobalSetting>, IGlobalSettingRepository
    {
        public GlobalSettingRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }

        public async Task<bool> iOSForcePnEnabled()
        {
            var pnEnabledSetting = (await GetAll(x => x.Key == "iOSForcePnEnabled")).FirstOrDefault();
            // A missing setting means enabled. Boolean.Parse accepts "true" or "false" in any case
            // and throws on any other value.
            return pnEnabledSetting != null ? Boolean.Parse(pnEnabledSetting.Value) : true;
        }
    }
}
