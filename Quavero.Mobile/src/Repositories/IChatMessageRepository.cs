using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// Manages chat messages for a chat session
    /// </summary>
    public interface IChatMessageRepository : IRepository<ChatMessage>
    {
        /// <summary>
        /// Load all messages for a bi directional chat session between 2 users
        /// </summary>
        /// <param name="fromUserId"></param>
        /// <param name="toUserId"></param>
        /// <param name="biDirectional"></param>
        /// <param name="pullRemoteData"></param>
        /// <returns></returns>
        Task<IEnumerable<ChatMessage>> LoadUsersChatMessages(string fromUserId, string toUserId, bool biDirectional, bool pullRemoteData, bool latestFirst = false);

        /// <summary>
        /// Load all messages for a specific user 
        /// Optionally filter by date
        /// </summary>
        /// <param name="fromUserId"></param>
        /// <param name="toUserId"></param>
        /// <param name="date"></param>
        /// <param name="pullRemoteData"></param>
        /// <returns></returns>
        Task<IEnumerable<ChatMessage>> LoadAllMessagesForUser(
            string fromUserId, string toUserId, DateTimeOffset date, bool pullRemoteData);

        /// <summary>
        /// Synces all the chat messages for the current user
        /// </summary>
        Task SyncChatMessagesForCurrentUser();

        /// <summary>
        /// Sync all the messages in a given chat room
        /// </summary>
        /// <param name="chatRoomId"></param>
        /// <returns></returns>
        Task SyncChatMessagesForChatRoom(string chatRoomId);

        /// <summary>
        /// Takes an offer id rather than a chat room id, and returns an IList where the other
        /// loaders return IEnumerable.
        /// </summary>
        Task<IList<ChatMessage>> GetLastHostChatMessages(string offerId, int count);
    }
}
