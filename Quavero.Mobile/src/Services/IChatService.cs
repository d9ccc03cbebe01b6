using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Service used when initiating a connection to a chat server
    /// </summary>
    public interface IChatService
    {
        /// <summary>
        /// Raised for incoming messages; handlers get the ChatMessage directly as the event args.
        /// </summary>
        event EventHandler<ChatMessage> MessageReceived;

        /// <summary>
        /// Ensure a connection to the chat server has been established
        /// </summary>
        /// <param name="dismissCurrentConnection">Pass true to clean up current connection then connect</param>
        /// <returns></returns>
        Task Connect(bool dismissCurrentConnection = false);

        /// <summary>
        /// Joins by room id; pair each join with LeaveChatRoom for the same id.
        /// </summary>
        Task JoinChatRoom(string chatRoomId);

        Task LeaveChatRoom(string chatRoomId);

        /// <summary>
        /// Send a chat message to a room
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task SendMessage(ChatMessage message);

        /// <summary>
        /// Disconnect from the chat server
        /// </summary>
        void Disconnect();
    }
}
