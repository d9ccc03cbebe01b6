using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IPushNotificationRepository : IRepository<PushNotification>
    {
    }
}
