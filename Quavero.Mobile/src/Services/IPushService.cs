using System.Threading.Tasks;

namespace Quavero.Mobile.Services
{
    public interface IPushService
    {
        /// <summary>
        /// Registers the device for push notifications; false when it cannot.
        /// </summary>
        bool Register();

        Task<bool> CheckPushNotificationSettingAsync();
    }
}
