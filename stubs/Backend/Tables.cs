// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): the table protocol for every table the
// app reads or writes. The server owns id/createdAt/updatedAt/version/deleted (and a new Group's status, and its
// PromoterId and status when one of its offers is accepted or un-accepted, and a profile picture's blobs under the
// profile's id); other properties are kept as sent.
// Reads embed the related rows the app dereferences without loading them itself (a User's Profile, a Group's
// Admin/Invitations/RequestedListings/Offers, ...), and honour the custom query parameters the app's results depend
// on: search, requestAllGroups, requestSeenGroups, seenGroupsIds (Group) and getFutureGroups (Offer).
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Backend
{
	public class Tables
	{
		public static readonly string[] Names =
		{
			"User", "UserProfile", "City", "Club", "ClubListing", "ClubPrice", "ClubRequest", "Country", "Event", "Friendship",
			"GlobalSetting", "Group", "GroupInvitation", "Invite", "Media", "Membership", "Offer", "Survey", "SurveyAnswer",
			"Transaction", "Blog", "ChatMessage", "TablePrice"
		};

		/// <summary>Tables a guest who has not signed in browses: GET works without a token.</summary>
		static readonly string[] PublicReads = { "Country", "City", "Club", "ClubListing", "ClubPrice", "TablePrice", "Blog", "GlobalSetting", "Media", "Event" };

		/// <summary>How deep embeds go: four levels, as the app reads a promoter's name from a survey or an offer (Survey/Offer -> Group -> Offers -> Promoter -> Profile).</summary>
		const int Depth = 4;

		static readonly string[] SystemProperties = { "id", "createdAt", "updatedAt", "version", "deleted" };

		/// <summary>
		/// Related rows put into a row on read: Property of Table = the Child row whose id is the first set Key (one),
		/// or the Child rows whose Key is the row's id (many; merged by id over the stored copies that have an id).
		/// </summary>
		static readonly (string Table, string Property, string Child, string Key, bool Many)[] Embeds =
		{
			("User", "Profile", "UserProfile", "ProfileId|id", false),
			("Group", "Admin", "User", "AdminId", false),
			("Group", "City", "City", "CityId", false),
			("Group", "Invitations", "GroupInvitation", "GroupId", true),
			("Group", "RequestedListings", "ClubRequest", "GroupId", true),
			("Group", "Offers", "Offer", "GroupId", true),
			("Offer", "Club", "Club", "ClubId", false),
			("Offer", "Promoter", "User", "PromoterId", false),
			("Friendship", "Friend", "User", "FriendUserId", false),
			("Transaction", "Group", "Group", "GroupId", false),
			("Survey", "Group", "Group", "GroupId", false),
			("Club", "City", "City", "CityId", false),
			("UserProfile", "City", "City", "CityId", false),
			("City", "Country", "Country", "CountryId", false),
			("Offer", "Group", "Group", "GroupId", false),
			("Event", "Admin", "User", "AdminId", false),
			("Event", "Location", "Club", "LocationId", false),
			("GroupInvitation", "ToProfile", "UserProfile", "ToProfileId|ToId", false),
			("ClubRequest", "ClubListing", "ClubListing", "ClubListingId", false),
			("ClubListing", "Location", "Club", "LocationId", false),
			("Club", "Prices", "ClubPrice", "LocationId", true),
			("Club", "TablePrices", "TablePrice", "LocationId", true),
			("City", "TablePrices", "TablePrice", "CityId", true),
			("Survey", "Answers", "SurveyAnswer", "SurveyId", true),
		};

		readonly Store _store;
		Auth _auth;

		public Tables(Store store) => _store = store;

		public void Map(WebApplication app, Auth auth)
		{
			_auth = auth;
			app.MapGet("/tables/{table}", (HttpContext context, string table) =>
			{
				if (Check(context, table, out var userId) is IResult refused)
					return refused;
				var rows = Read(table, context.Request.Query, userId);
				return Http.Json(200, new JArray(rows));
			});

			app.MapGet("/tables/{table}/{id}", (HttpContext context, string table, string id) =>
			{
				if (Check(context, table, out var userId) is IResult refused)
					return refused;
				if (table == "User" && id == "me")
				{
					if (userId == null)
						return Http.Error(401, "Sign in first.");
					RecordClient(userId, context.Request.Query);
					id = userId;
				}
				var row = Lookup(table, id, IncludeDeleted(context.Request.Query));
				return row == null ? Http.Error(404, "Not found.") : Http.Json(200, row);
			});

			app.MapPost("/tables/{table}", async (HttpContext context, string table) =>
			{
				if (Check(context, table, out _) is IResult refused)
					return refused;
				if (await Http.ReadBody(context) is not JObject body)
					return Http.Error(400, "A JSON object is required.");
				var (status, row) = Insert(table, body);
				return Http.Json(status, Embed(table, row, new Dictionary<string, List<JObject>>(), Depth));
			});

			app.MapMethods("/tables/{table}/{id}", new[] { "PATCH" }, async (HttpContext context, string table, string id) =>
			{
				if (Check(context, table, out _) is IResult refused)
					return refused;
				if (await Http.ReadBody(context) is not JObject body)
					return Http.Error(400, "A JSON object is required.");
				var (status, row) = Update(table, id, body, context.Request.Headers.IfMatch.ToString());
				return row == null ? Http.Error(status, "Not found.") : Http.Json(status, Embed(table, row, new Dictionary<string, List<JObject>>(), Depth));
			});

			app.MapDelete("/tables/{table}/{id}", (HttpContext context, string table, string id) =>
			{
				if (Check(context, table, out _) is IResult refused)
					return refused;
				return _store.Locked(() =>
				{
					var row = _store.Get(table, id);
					if (row == null || (bool?)row["deleted"] == true)
						return Http.Error(404, "Not found.");
					row["deleted"] = true;
					Stamp(row);
					_store.Put(table, id, row);
					return Results.StatusCode(204);
				});
			});
		}

		public (int Status, JObject Row) Insert(string table, JObject body) => _store.Locked(() =>
		{
			var id = Str(body, "id");
			if (string.IsNullOrEmpty(id))
				id = Guid.NewGuid().ToString("N");
			var existing = _store.Get(table, id);
			if (existing != null)
				return (409, existing);
			var row = new JObject { ["id"] = id, ["createdAt"] = Now(), ["deleted"] = false };
			foreach (var property in Clean(body))
				row[property.Name] = property.Value;
			// A new group waits for members and offers: the promoters' tabs and the guests' new groups list that status.
			if (table == "Group" && Str(row, "GroupStatus") is null or "Open")
				row["GroupStatus"] = "WaitingForMoreMembers";
			Stamp(row);
			_store.Put(table, id, row);
			if (table == "Offer")
				Accepted(row, false);
			if (table == "Media")
				ProfilePicture(row);
			return (201, row);
		});

		public (int Status, JObject Row) Update(string table, string id, JObject body, string ifMatch) => _store.Locked(() =>
		{
			var row = _store.Get(table, id);
			if (row == null)
				return (404, null);
			var expected = ifMatch.Replace("W/", "").Trim('"', ' ');
			if (expected.Length > 0 && expected != (string)row["version"])
				return (412, row);
			var wasAccepted = (bool?)row.GetValue("IsAccepted", StringComparison.OrdinalIgnoreCase) == true;
			foreach (var property in Clean(body))
			{
				row.Properties().FirstOrDefault(p => p.Name.Equals(property.Name, StringComparison.OrdinalIgnoreCase))?.Remove();
				row[property.Name] = property.Value;
			}
			Stamp(row);
			_store.Put(table, id, row);
			if (table == "Offer")
				Accepted(row, wasAccepted);
			return (200, row);
		});

		/// <summary>
		/// The server's part of an accept: an offer written accepted makes its promoter the Group's PromoterId with the
		/// OfferAccepted status; un-accepted (a skip), the group waits for offers again, as a new group does.
		/// </summary>
		void Accepted(JObject offer, bool wasAccepted)
		{
			var accepted = (bool?)offer.GetValue("IsAccepted", StringComparison.OrdinalIgnoreCase) == true;
			var group = _store.Get("Group", Str(offer, "GroupId") ?? "");
			if (accepted == wasAccepted || group == null || (!accepted && Str(group, "PromoterId") != Str(offer, "PromoterId")))
				return;
			Update("Group", (string)group["id"], accepted
				? new JObject { ["PromoterId"] = Str(offer, "PromoterId"), ["GroupStatus"] = "OfferAccepted" }
				: new JObject { ["PromoterId"] = null, ["GroupStatus"] = "WaitingForMoreMembers" }, "");
		}

		/// <summary>
		/// The media storage's part of a profile picture: a picture recorded as ProfileHead, recorded again (Make
		/// profile picture), or recorded for a profile without one yet, is served as the profile's own picture,
		/// {UserProfileId} and {UserProfileId}T.
		/// </summary>
		void ProfilePicture(JObject media)
		{
			var url = Str(media, "Url");
			var profileId = Str(media, "UserProfileId");
			var becomesIt = Str(media, "Type") == "ProfileHead" || _store.Get("_Blob", profileId ?? "") == null
				|| _store.All("Media").Any(m => Str(m, "Url") == url && (string)m["id"] != (string)media["id"]);
			if (url == null || !becomesIt)
				return;
			foreach (var (from, suffix) in new[] { (url, ""), (Str(media, "ThumbnailUrl"), "T") })
				if (_store.Get("_Blob", from?.Split('/').Last() ?? "") is JObject blob)
					_store.Put("_Blob", profileId + suffix, blob);
		}

		public JObject Lookup(string table, string id, bool includeDeleted = false)
		{
			var row = _store.Get(table, id);
			if (row == null || (!includeDeleted && (bool?)row["deleted"] == true))
				return null;
			return Embed(table, row, new Dictionary<string, List<JObject>>(), Depth);
		}

		public List<JObject> Read(string table, IQueryCollection query, string userId)
		{
			var cache = new Dictionary<string, List<JObject>>();
			var includeDeleted = IncludeDeleted(query);
			IEnumerable<JObject> rows = Rows(table, cache)
				.Where(r => includeDeleted || (bool?)r["deleted"] != true)
				.Select(r => Embed(table, (JObject)r.DeepClone(), cache, Depth));

			string search = query["search"];
			if (!string.IsNullOrWhiteSpace(search))
				rows = rows.Where(r => r.Descendants().OfType<JValue>().Any(v => v.Type == JTokenType.String && v.Parent is JProperty p
					&& !p.Name.EndsWith("id", StringComparison.OrdinalIgnoreCase) && !SystemProperties.Contains(p.Name)
					&& ((string)v).Contains(search.Trim(), StringComparison.OrdinalIgnoreCase)));

			if (table == "Group")
			{
				// Without a flag: the caller's own groups (admin, promoter or invited). requestAllGroups /
				// requestSeenGroups: every group (the app filters by city, date and status). seenGroupsIds alone (the
				// promoter's unseen list): the caller's groups and every group not in that list.
				var all = IsTrue(query["requestAllGroups"]) || IsTrue(query["requestSeenGroups"]);
				var seen = query.ContainsKey("seenGroupsIds")
					? new HashSet<string>(query["seenGroupsIds"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					: null;
				rows = rows.Where(g => all || IsMember(g, userId) || (seen != null && !seen.Contains((string)g["id"])));
			}

			if (table == "Offer" && IsTrue(query["getFutureGroups"]))
			{
				var today = new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero);
				var partyDates = Rows("Group", cache).ToDictionary(g => (string)g["id"], g => Date(Str(g, "PartyDate")));
				rows = rows.Where(o => partyDates.TryGetValue(Str(o, "GroupId") ?? "", out var date) && date >= today);
			}
			return rows.ToList();
		}

		/// <summary>Null when the call may go on (userId = the caller, or null for a guest's public read); else the refusal.</summary>
		IResult Check(HttpContext context, string table, out string userId)
		{
			userId = _auth.UserId(context);
			if (!Names.Contains(table))
				return Http.Error(404, $"No table '{table}'.");
			var guestRead = HttpMethods.IsGet(context.Request.Method) && PublicReads.Contains(table) && !_auth.HasToken(context);
			return userId == null && !guestRead ? Http.Error(401, "A valid X-ZUMO-AUTH token is required.") : HttpMethods.IsGet(context.Request.Method) ? null : _auth.Disabled(userId, 403);
		}

		/// <summary>GET tables/User/me?os=&amp;appVersion=&amp;cityId=: the client's OS and version are kept on the caller's profile.</summary>
		void RecordClient(string userId, IQueryCollection query)
		{
			var profile = _store.Get("UserProfile", userId);
			var changes = new JObject();
			foreach (var (name, parameter) in new[] { ("Os", "os"), ("AppVersion", "appVersion") })
				if (!string.IsNullOrEmpty(query[parameter]) && Str(profile, name) != query[parameter])
					changes[name] = query[parameter].ToString();
			// The city the app has picked becomes the caller's home city while the profile has none.
			if (!string.IsNullOrEmpty(query["cityId"]) && string.IsNullOrEmpty(Str(profile, "CityId")))
				changes["CityId"] = query["cityId"].ToString();
			if (profile != null && changes.HasValues)
				Update("UserProfile", userId, changes, "");
		}

		JObject Embed(string table, JObject row, Dictionary<string, List<JObject>> cache, int depth)
		{
			if (depth == 0)
				return row;
			foreach (var embed in Embeds.Where(e => e.Table == table))
			{
				var name = row.Properties().FirstOrDefault(p => p.Name.Equals(embed.Property, StringComparison.OrdinalIgnoreCase))?.Name ?? embed.Property;
				if (embed.Many)
				{
					var items = (row[name] as JArray)?.OfType<JObject>().Where(i => Str(i, "id") != null).ToList() ?? new List<JObject>();
					foreach (var child in Rows(embed.Child, cache).Where(c => Str(c, embed.Key) == (string)row["id"]))
					{
						var index = items.FindIndex(i => Str(i, "id") == (string)child["id"]);
						if (index >= 0)
							items[index] = child;
						else
							items.Add(child);
					}
					row[name] = new JArray(items.Select(i => Embed(embed.Child, (JObject)i.DeepClone(), cache, depth - 1)));
				}
				else
				{
					var key = embed.Key.Split('|').Select(k => Str(row, k)).FirstOrDefault(k => !string.IsNullOrEmpty(k));
					var child = Rows(embed.Child, cache).FirstOrDefault(c => (string)c["id"] == key && (bool?)c["deleted"] != true);
					if (child != null)
						row[name] = Embed(embed.Child, (JObject)child.DeepClone(), cache, depth - 1);
				}
			}
			return row;
		}

		static bool IsMember(JObject group, string userId) =>
			userId != null && (Str(group, "AdminId") == userId || Str(group, "PromoterId") == userId
				|| ((group.GetValue("Invitations", StringComparison.OrdinalIgnoreCase) as JArray)?.OfType<JObject>()
					.Any(i => Str(i, "ToId") == userId && (bool?)i["deleted"] != true) ?? false));

		List<JObject> Rows(string table, Dictionary<string, List<JObject>> cache) =>
			cache.TryGetValue(table, out var rows) ? rows : cache[table] = _store.All(table);

		static IEnumerable<JProperty> Clean(JObject body) =>
			body.Properties().Where(p => !SystemProperties.Contains(p.Name, StringComparer.OrdinalIgnoreCase)).ToList();

		static void Stamp(JObject row)
		{
			row["updatedAt"] = Now();
			row["version"] = Guid.NewGuid().ToString("N");
		}

		public static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");

		public static string Str(JObject row, string name) => row?.GetValue(name, StringComparison.OrdinalIgnoreCase)?.Type switch
		{
			null or JTokenType.Null or JTokenType.Object or JTokenType.Array => null,
			_ => row.GetValue(name, StringComparison.OrdinalIgnoreCase).ToString()
		};

		static DateTimeOffset Date(string text) =>
			DateTimeOffset.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out var date) ? date : DateTimeOffset.MinValue;

		static bool IsTrue(string value) => bool.TryParse(value, out var flag) && flag;

		static bool IncludeDeleted(IQueryCollection query) => IsTrue(query["__includeDeleted"]);
	}
}
