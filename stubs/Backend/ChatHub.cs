// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): the SignalR 2 hub "ChatHub" at
// {base}/signalr, enough of the ASP.NET SignalR 2 protocol for Microsoft.AspNet.SignalR.Client 2.4.2 with the
// serverSentEvents transport (negotiate offers no WebSockets; other transports are refused, so the client's
// automatic transport settles on server-sent events): negotiate, connect/reconnect (the event stream), start, send,
// abort, ping. Hub methods: JoinChatRoom(roomId), LeaveChatRoom(roomId), Send(ChatMessage), which stores the message
// in the ChatMessage table and pushes addMessage(message) to the other connections in its ChatRoomId. In an offer chat
// (its room is the offer's id) a phone number or email is withheld: the message is stored as "blocked:" with them
// masked and goes to the whole room, the sender included. Every request carries the caller's X-ZUMO-AUTH token
// (HubConnection.Headers).
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
	class ChatHub
	{
		class Connection
		{
			public string Id, UserId, HubName;
			public readonly HashSet<string> Rooms = new HashSet<string>();
			public readonly Channel<string> Outbox = Channel.CreateUnbounded<string>();
		}

		readonly ConcurrentDictionary<string, Connection> _connections = new ConcurrentDictionary<string, Connection>();
		readonly Auth _auth;
		readonly Tables _tables;
		readonly Store _store;
		long _cursor;

		static readonly Regex ContactInfo = new Regex(@"[^\s@]+@[^\s@]+\.[^\s@]+|\+?\d(?:[\s\-.()]*\d){6,}");

		public ChatHub(Auth auth, Tables tables, Store store)
		{
			_auth = auth;
			_tables = tables;
			_store = store;
		}

		public void Map(WebApplication app)
		{
			app.MapMethods("/signalr/{action}", new[] { "GET", "POST" }, async (HttpContext context, string action) =>
			{
				if (action == "ping")
					return Http.Json(200, new JObject { ["Response"] = "pong" });
				var userId = _auth.UserId(context);
				if (userId == null)
					return Http.Error(401, "A valid X-ZUMO-AUTH token is required.");
				var query = context.Request.Query;
				if (action == "negotiate")
					return Negotiate(userId, query);

				if (!_connections.TryGetValue(query["connectionToken"].ToString(), out var connection) || connection.UserId != userId)
					return Http.Error(403, "Unknown connection token.");
				switch (action)
				{
					case "connect":
					case "reconnect":
						if (query["transport"] != "serverSentEvents")
							return Http.Error(400, "Only the serverSentEvents transport is served.");
						await Stream(context, connection);
						return Results.Empty;
					case "start":
						return Http.Json(200, new JObject { ["Response"] = "started" });
					case "send":
						// The client posts "data=<invocation>" url-encoded, without a Content-Type.
						var form = QueryHelpers.ParseQuery(await new StreamReader(context.Request.Body).ReadToEndAsync());
						return Http.Json(200, Invoke(connection, (JObject)Store.Parse(form["data"])));
					case "abort":
						_connections.TryRemove(query["connectionToken"].ToString(), out _);
						connection.Outbox.Writer.TryComplete();
						return Results.Ok();
					default:
						return Http.Error(404, $"Unknown action '{action}'.");
				}
			});
		}

		/// <summary>Ends every event stream, so that the server can stop without waiting for them.</summary>
		public void CloseAll()
		{
			foreach (var connection in _connections.Values)
				connection.Outbox.Writer.TryComplete();
			_connections.Clear();
		}

		IResult Negotiate(string userId, IQueryCollection query)
		{
			var hubs = string.IsNullOrEmpty(query["connectionData"]) ? new JArray() : (JArray)Store.Parse(query["connectionData"]);
			var connection = new Connection
			{
				Id = Guid.NewGuid().ToString(),
				UserId = userId,
				HubName = hubs.OfType<JObject>().Select(h => Tables.Str(h, "Name")).FirstOrDefault() ?? "ChatHub"
			};
			var token = Guid.NewGuid().ToString("N") + ":" + connection.Id;
			_connections[token] = connection;
			return Http.Json(200, new JObject
			{
				["Url"] = "/signalr",
				["ConnectionToken"] = token,
				["ConnectionId"] = connection.Id,
				["KeepAliveTimeout"] = null,
				["DisconnectTimeout"] = 30.0,
				["ConnectionTimeout"] = 110.0,
				["TryWebSockets"] = false,
				["ProtocolVersion"] = string.IsNullOrEmpty(query["clientProtocol"]) ? "1.4" : query["clientProtocol"].ToString(),
				["TransportConnectTimeout"] = 5.0,
				["LongPollDelay"] = 0.0
			});
		}

		async Task Stream(HttpContext context, Connection connection)
		{
			context.Response.ContentType = "text/event-stream";
			context.Response.Headers.CacheControl = "no-cache";
			async Task Write(string data)
			{
				await context.Response.WriteAsync("data: " + data + "\n\n");
				await context.Response.Body.FlushAsync();
			}
			await Write("initialized");
			await Write(new JObject { ["C"] = NextCursor(), ["S"] = 1, ["M"] = new JArray() }.ToString(Formatting.None));
			try
			{
				await foreach (var message in connection.Outbox.Reader.ReadAllAsync(context.RequestAborted))
					await Write(message);
			}
			catch (OperationCanceledException)
			{
			}
		}

		JObject Invoke(Connection connection, JObject invocation)
		{
			var result = new JObject { ["I"] = invocation["I"] };
			var args = invocation["A"] as JArray ?? new JArray();
			if (!string.Equals((string)invocation["H"], "ChatHub", StringComparison.OrdinalIgnoreCase))
			{
				result["E"] = $"'{invocation["H"]}' hub could not be resolved.";
				return result;
			}
			switch (((string)invocation["M"])?.ToLowerInvariant())
			{
				case "joinchatroom" when args.Count == 1:
					lock (connection.Rooms)
						connection.Rooms.Add((string)args[0]);
					break;
				case "leavechatroom" when args.Count == 1:
					lock (connection.Rooms)
						connection.Rooms.Remove((string)args[0]);
					break;
				case "send" when args.Count == 1 && args[0] is JObject message:
					if (string.IsNullOrEmpty(Tables.Str(message, "FromUserId")))
						message["FromUserId"] = connection.UserId;
					var text = Tables.Str(message, "Message");
					var blocked = text != null && _store.Get("Offer", Tables.Str(message, "ChatRoomId") ?? "") != null && ContactInfo.IsMatch(text);
					if (blocked)
						message.Property("Message", StringComparison.OrdinalIgnoreCase).Value = "blocked:" + ContactInfo.Replace(text, "***");
					var (_, stored) = _tables.Insert("ChatMessage", message);
					var room = Tables.Str(stored, "ChatRoomId");
					foreach (var other in _connections.Values.Where(c => c != connection || blocked))
					{
						bool inRoom;
						lock (other.Rooms)
							inRoom = room != null && other.Rooms.Contains(room);
						if (inRoom)
							other.Outbox.Writer.TryWrite(new JObject
							{
								["C"] = NextCursor(),
								["M"] = new JArray(new JObject { ["H"] = other.HubName, ["M"] = "addMessage", ["A"] = new JArray(stored) })
							}.ToString(Formatting.None));
					}
					break;
				default:
					result["E"] = $"'{invocation["M"]}' method could not be resolved.";
					break;
			}
			return result;
		}

		string NextCursor() => "d-" + Interlocked.Increment(ref _cursor);
	}
}
