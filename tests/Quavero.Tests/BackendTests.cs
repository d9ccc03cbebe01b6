using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using Quavero.Tests.Support;
using Xunit;

namespace Quavero.Tests
{
	// The stand-in backend: tables shared between users, User/me, the token check, custom APIs and the chat hub.
	public class BackendTests
	{
		[Fact]
		public async Task A_row_written_by_one_user_is_read_by_another_and_User_me_returns_the_caller()
		{
			await using var backend = await BackendFixture.StartAsync();
			var (guest, guestId) = await backend.LoginAsync("guest@example.com");
			var (promoter, _) = await backend.LoginAsync("promoter@example.com");

			var (status, me) = await backend.SendAsync(HttpMethod.Get, "/tables/User/me?os=Android&appVersion=1.0&cityId=P", guest);
			Assert.Equal(200, status);
			Assert.Equal(guestId, (string)me["id"]);
			Assert.Equal("guest@example.com", (string)me["Profile"]["Email"]);

			var group = new JObject { ["Name"] = "Friday", ["AdminId"] = guestId, ["CityId"] = "P", ["PartyDate"] = DateTimeOffset.UtcNow.AddDays(2) };
			(status, var created) = await backend.SendAsync(HttpMethod.Post, "/tables/Group", guest, group);
			Assert.Equal(201, status);

			// A promoter sees it among all groups, not among their own.
			var (_, all) = await backend.SendAsync(HttpMethod.Get, "/tables/Group?requestAllGroups=True", promoter);
			Assert.Contains(all, g => (string)g["id"] == (string)created["id"] && (string)g["Admin"]["Profile"]["Email"] == "guest@example.com");
			var (_, own) = await backend.SendAsync(HttpMethod.Get, "/tables/Group", promoter);
			Assert.Empty(own);
		}

		[Fact]
		public async Task Calls_without_a_valid_token_or_with_a_wrong_password_are_rejected()
		{
			await using var backend = await BackendFixture.StartAsync();
			await backend.LoginAsync("guest@example.com", "right");

			Assert.Equal(401, (await backend.SendAsync(HttpMethod.Get, "/tables/Group", null)).Status);
			Assert.Equal(401, (await backend.SendAsync(HttpMethod.Get, "/tables/User/me", "forged.token.value")).Status);
			Assert.Equal(401, (await backend.SendAsync(HttpMethod.Post, "/api/feedback", null, new JObject())).Status);
			await Assert.ThrowsAsync<InvalidOperationException>(() => backend.LoginAsync("guest@example.com", "wrong"));
			// A guest who has not signed in still browses the seeded cities.
			var (status, cities) = await backend.SendAsync(HttpMethod.Get, "/tables/City", null);
			Assert.Equal(200, status);
			Assert.Contains(cities, c => (string)c["Name"] == "London");
		}

		[Fact]
		public async Task A_chat_message_sent_by_one_hub_client_reaches_the_other_in_the_room_and_is_stored()
		{
			await using var backend = await BackendFixture.StartAsync();
			var (senderToken, senderId) = await backend.LoginAsync("sender@example.com");
			var (receiverToken, _) = await backend.LoginAsync("receiver@example.com");
			var received = new TaskCompletionSource<JObject>();
			var echoed = false;

			async Task<(HubConnection, IHubProxy)> Connect(string token, Action<JObject> onMessage)
			{
				var connection = new HubConnection(backend.Url);
				connection.Headers["X-ZUMO-AUTH"] = token;
				var proxy = connection.CreateHubProxy("ChatHub");
				proxy.On<JObject>("addMessage", onMessage);
				await connection.Start();
				await proxy.Invoke("JoinChatRoom", "room-1");
				return (connection, proxy);
			}

			var (sender, senderProxy) = await Connect(senderToken, _ => echoed = true);
			var (receiver, _) = await Connect(receiverToken, m => received.TrySetResult(m));
			try
			{
				await senderProxy.Invoke("Send", new JObject { ["ChatRoomId"] = "room-1", ["Message"] = "See you at ten" });
				Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
				var message = await received.Task;
				Assert.Equal("See you at ten", (string)message["Message"]);
				Assert.Equal(senderId, (string)message["FromUserId"]);
				Assert.False(echoed);

				var (_, stored) = await backend.SendAsync(HttpMethod.Get, "/tables/ChatMessage", receiverToken);
				Assert.Contains(stored, m => (string)m["id"] == (string)message["id"]);
			}
			finally
			{
				sender.Stop();
				receiver.Stop();
			}
		}
	}
}
