using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// Used to fetch global settings
    /// </summary>
    public interface IGlobalSettingRepository : IRepository<GlobalSetting>
    {
        /// <summary>
        /// Async because the setting may have to be read from the store.
        /// </summary>
        Task<bool> iOSForcePnEnabled();
    }
}
