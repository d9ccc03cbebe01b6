// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): the custom APIs the app invokes.
// Push registration and test push (delivery is Firebase's and is not rebuilt: the notification is kept, addressed to
// its user), feedback (also from a signed-out sender), the phone exchange (an outside service: numbers are handed
// out from the fictional +44 7700 900xxx range and calls are logged), payment (billing: declined unless the in-process caller set
// BackendServer.AcceptPayments; then a card is first sent through 3-D Secure, whose bank page returns at once to the
// app's ReturnUrl with a payment intent, and the payment made again with that intent is accepted, moving its
// Transaction out of its pending state) and the media storage (an uploaded picture is served at /medias/{blobName}, the path
// of the address the upload answers; the profile picture also at /medias/{profileId}, see Tables).
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Backend
{
	class Apis
	{
		readonly Store _store;
		readonly Auth _auth;
		readonly BackendServer _server;
		readonly Tables _tables;

		public Apis(Store store, Auth auth, BackendServer server, Tables tables)
		{
			_store = store;
			_auth = auth;
			_server = server;
			_tables = tables;
		}

		public void Map(WebApplication app)
		{
			app.MapGet("/medias/{blobName}", (string blobName) =>
			{
				var blob = _store.Get("_Blob", blobName);
				return blob == null ? Http.Error(404, $"No picture '{blobName}'.") : Results.Bytes(Convert.FromBase64String((string)blob["data"]), "application/octet-stream");
			});
			app.MapMethods("/api/{**name}", new[] { "GET", "POST", "PUT", "PATCH", "DELETE" }, async (HttpContext context, string name) =>
			{
				var body = await Http.ReadBody(context) as JObject ?? new JObject();
				var query = context.Request.Query;
				var api = name.Trim('/').ToLowerInvariant();
				// The app posts payments with a plain HttpClient that sends no token.
				if (api == "processpayment")
					return Pay(body);
				var userId = _auth.UserId(context);
				// Feedback is taken from a signed-out sender too: the city search lets a guest vote for a city.
				if (userId == null && api != "feedback")
					return Http.Error(401, "A valid X-ZUMO-AUTH token is required.");

				switch (api)
				{
					case "push/register":
					{
						var installationId = (string)body["installationId"] ?? query["installationId"];
						if (string.IsNullOrEmpty(installationId))
							return Http.Error(400, "installationId is required.");
						var registration = new JObject { ["installationId"] = installationId, ["userId"] = userId, ["createdAt"] = Tables.Now() };
						_store.Put("_PushRegistration", installationId, registration);
						return Http.Json(200, registration);
					}
					case "push/unregister":
					{
						var installationId = (string)body["installationId"] ?? query["pushInstallationId"];
						var registration = string.IsNullOrEmpty(installationId) ? null : _store.Get("_PushRegistration", installationId);
						if (registration == null)
							return Http.Error(404, "No such registration.");
						registration["deleted"] = true;
						registration["updatedAt"] = Tables.Now();
						_store.Put("_PushRegistration", installationId, registration);
						return Http.Json(200, registration);
					}
					case "push/sendtestpush":
					{
						var notification = (JObject)body.DeepClone();
						var id = Tables.Str(notification, "Id") ?? Guid.NewGuid().ToString("N");
						foreach (var property in notification.Properties().Where(p => p.Name is "Id" or "ToId" or "ReceivedDate").ToList())
							property.Remove();
						notification["id"] = id;
						notification["ToId"] = !string.IsNullOrEmpty(query["userId"]) ? query["userId"].ToString() : Tables.Str(body, "ToId") ?? userId;
						notification["ReceivedDate"] = Tables.Now();
						notification["createdAt"] = notification["ReceivedDate"];
						_store.Put("_PushNotification", id, notification);
						return Http.Json(200, notification);
					}
					case "feedback":
					{
						var feedback = (JObject)body.DeepClone();
						feedback["userId"] = userId;
						feedback["createdAt"] = Tables.Now();
						_store.Put("_Feedback", Guid.NewGuid().ToString("N"), feedback);
						// The app reads an empty answer as success.
						return Http.Json(200, "");
					}
					case "phonenumber":
					{
						string groupId = query["groupId"];
						if (string.IsNullOrEmpty(groupId) || _store.Get("Group", groupId) == null)
							return Http.Error(404, "No such group.");
						var number = _store.Locked(() =>
						{
							var row = _store.Get("_PhoneNumber", groupId);
							if (row == null)
							{
								row = new JObject { ["number"] = $"+447700900{_store.All("_PhoneNumber").Count % 1000:000}", ["createdAt"] = Tables.Now() };
								_store.Put("_PhoneNumber", groupId, row);
							}
							return (string)row["number"];
						});
						return Http.Json(200, number);
					}
					case "phoneexchange/callwithouttwiliolog":
					{
						var groupId = (string)body["groupId"] ?? query["groupId"];
						if (string.IsNullOrEmpty(groupId))
							return Http.Error(400, "groupId is required.");
						var call = new JObject { ["groupId"] = groupId, ["userId"] = userId, ["createdAt"] = Tables.Now() };
						_store.Put("_CallLog", Guid.NewGuid().ToString("N"), call);
						return Http.Json(200, call);
					}
					case "media/upload":
					{
						// The media storage (an outside service): the picture is kept under its blob name and read from
						// the media folder the app reads pictures from.
						var blobName = (string)body["blobName"];
						if (string.IsNullOrEmpty(blobName) || string.IsNullOrEmpty((string)body["data"]))
							return Http.Error(400, "blobName and data are required.");
						var blob = new JObject { ["data"] = body["data"], ["userId"] = userId, ["createdAt"] = Tables.Now() };
						_store.Put("_Blob", blobName, blob);
						return Http.Json(200, new JObject { ["url"] = "https://media-storage.example/medias/" + blobName });
					}
					default:
						return Http.Error(404, $"No API '{name}'.");
				}
			});
		}

		IResult Pay(JObject request)
		{
			var intent = (string)request["PaymentIntentId"];
			var authorize = _server.AcceptPayments && intent == null;
			var accepted = _server.AcceptPayments && intent != null && _store.Get("_PaymentIntent", intent) != null;
			if (authorize)
			{
				intent = Guid.NewGuid().ToString("N");
				_store.Put("_PaymentIntent", intent, new JObject { ["createdAt"] = Tables.Now() });
			}
			var payment = (JObject)request.DeepClone();
			payment["accepted"] = accepted;
			payment["createdAt"] = Tables.Now();
			_store.Put("_Payment", Guid.NewGuid().ToString("N"), payment);
			// Paid: Pending becomes Confirmed, ConfirmedPending Confirmed and ChallengedPending Challenged.
			var transaction = accepted ? _store.Get("Transaction", (string)request["TransactionId"] ?? "") : null;
			var status = Tables.Str(transaction, "Status");
			if (status is "Pending" or "ConfirmedPending" or "ChallengedPending")
				_tables.Update("Transaction", (string)transaction["id"], new JObject { ["Status"] = status == "Pending" ? "Confirmed" : status.Replace("Pending", "") }, "");
			return Http.Json(200, new JObject
			{
				["Success"] = accepted,
				["Message"] = accepted || authorize ? null : "The payment was declined.",
				["ReturnUrl"] = authorize ? $"{request["ReturnUrl"]}?payment_intent={intent}" : null
			});
		}
	}
}
