using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System.Linq.Expressions;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using System.Collections;

namespace Quavero.Mobile.Repositories
{
	public class ChatMessageRepository : BaseRepository<ChatMessage>, IChatMessageRepository
	{
		public ChatMessageRepository(IQuaveroMobileServiceClient mobileClient, 
			IInsightsService insightsService, 
			IDialogsService dialogsService)
			: base(mobileClient, insightsService, dialogsService)
		{
		}

		protected override int PageSize => 100;

		public async Task<IEnumerable<ChatMessage>> LoadUsersChatMessages(string fromUserId, string toUserId, bool biDirectional, bool pullRemoteData, bool latestFirst = false)
		{
			// Without biDirectional, only messages sent from fromUserId to toUserId match.
			Expression<Func<ChatMessage, bool>> predicate = chatMessage => chatMessage.FromUserId == fromUserId && chatMessage.ToUserId == toUserId ;

			if (biDirectional)
			{
				predicate = chatMessage => (chatMessage.FromUserId == fromUserId && chatMessage.ToUserId == toUserId) ||
											(chatMessage.FromUserId == toUserId && chatMessage.ToUserId == fromUserId);
			}

			// latestFirst is passed through to GetAll, so the order of the result comes from
			// there.
			var messages = await GetAll(predicate, pullRemoteData, latestFirst);

			return messages;
		}

        public async Task<IEnumerable<ChatMessage>> LoadAllMessagesForUser(string fromUserId, string toUserId, DateTimeOffset date, bool pullRemoteData)
        {
            // The query filters on CreatedAt, then MessageDate is filtered in memory. A null value
            // in either field still lets the message through.
            var messages = await this.GetAll(chatMessage => chatMessage.FromUserId == fromUserId && chatMessage.ToUserId == toUserId && (chatMessage.CreatedAt == null || chatMessage.CreatedAt >= date), pullRemoteData, false);

            var userMessages = messages?.Where(chatMessage => chatMessage.MessageDate == null || chatMessage.MessageDate >= date);

            // Callers always get a sequence, never null.
            return userMessages ?? new List<ChatMessage>();
        }

        public async Task<IList<ChatMessage>> GetLastHostChatMessages(string offerId, int count)
		{
            Expression<Func<ChatMessage, bool>> predicate = chatMessage => chatMessage.ChatRoomId == offerId && chatMessage.GroupId == null;

            // Only the local store is read, and only messages with no GroupId. They are sorted
            // newest first here so that Take picks the newest.
            var result = (await GetAll(predicate, false, true)).OrderByDescending(x => x.MessageDate).ToList();

			if(result.Count < count)
			{
				return result.OrderBy(x => x.MessageDate).ToList();
			}

			// With 5 messages and count 3, the 3 newest are kept and returned oldest first.
			var firstGroup = result.Take(count).OrderBy(x => x.MessageDate).ToList();
			return firstGroup;
		}

        public async Task<long> CountNewMessagesForUser(string fromUserId, string toUserId, DateTimeOffset date)
        {
            // This counts by UpdatedAt, not CreatedAt, so edited messages count again. A null
            // UpdatedAt counts as new.
            return await Count(chatMessage => chatMessage.FromUserId == fromUserId && chatMessage.ToUserId == toUserId && (chatMessage.UpdatedAt == null || chatMessage.UpdatedAt >= date));
        }

        public override async Task InsertAsync(ChatMessage entity, bool pushToRemote = true)
        {
            var messageRaw = entity.Message;

            await base.InsertAsync(entity, pushToRemote);

            // Message goes back to its value from before the insert, whatever base.InsertAsync
            // left in it.
            entity.Message = messageRaw;
        }

        public async Task SyncChatMessagesForCurrentUser()
        {
            if (OfflineMode)
                return;

            // The server returns the signed-in user's messages; one query id keeps one
            // incremental sync state for them.
            await PullAsync(Enums.QueryNames.SyncChatMessagesForCurrentUser, LocalTable.CreateQuery(), default(System.Threading.CancellationToken), new PullOptions
            {
                MaxPageSize = 100
            });
        }

        public async Task SyncChatMessagesForChatRoom(string chatRoomId)
        {
            if (OfflineMode)
                return;

            var pullQuery = LocalTable.Where(x => x.ChatRoomId == chatRoomId);
            // The room id is part of the query id, so each room keeps its own incremental sync
            // state.
            await PullAsync($"MsgSyncChatRoom{chatRoomId}", pullQuery, default(System.Threading.CancellationToken), new PullOptions
            {
                MaxPageSize = 100
            });
        }
    }
}
