using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// A type listed in NotificationTypes can still be refused by CanHandle, so a dispatcher should
    /// check both before calling Handle. NavigateToDetails covers taps on both local and remote
    /// notifications.
    /// </summary>
    public interface IPushNotificationHandler
    {
        /// <summary>
        /// All the notification types the handler can handle
        /// </summary>
        IList<PushNotificationType> NotificationTypes { get; }

        /// <summary>
        /// A valid notification type can still not be handled  
        /// - ex: a 'new chat message' when already in the chat view for that person
        /// </summary>
        /// <param name="notificationType"></param>
        /// <returns></returns>
        bool CanHandle(PushNotificationType notificationType);

        /// <summary>
        /// Handle a received push notificaiton
        /// </summary>
        /// <param name="notification"></param>
        void Handle(PushNotification notification);

        /// <summary>
        /// Determine if a local notification should be created for
        /// the given received notification
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        bool ShouldCreateLocalNotification(PushNotification notification);

        /// <summary>
        /// When a local or remote notification is tapped - navigate to
        /// the 'details' view of the notification 
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        Task NavigateToDetails(PushNotification notification);
    }
}
