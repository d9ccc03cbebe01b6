// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): sign-in. The app's own email/password
// login (/.auth/login/quavero with "email;hash", the MD5/Base64 hash the app computes), and Facebook/Google, which
// are not rebuilt: /.auth/stand-in/{provider}/token issues a token that /.auth/login/{provider} accepts, and GET
// /.auth/login/{provider} (the server flow of a web view) signs in the account last given a token. Sessions
// are HS256 JWTs (sub = User id, iat, exp = 24 h) signed with a per-database secret, checked on X-ZUMO-AUTH. A disabled
// account (its User row deleted) can't sign in, and the table writes of its sessions get the app's Logout error.
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Backend
{
	public class Auth
	{
		const string AccountTable = "_Account", ProviderTokenTable = "_ProviderToken", StandInAccountTable = "_StandInAccount", SecretTable = "_Secret";
		readonly Store _store;
		readonly Tables _tables;
		readonly byte[] _secret;

		public Auth(Store store, Tables tables)
		{
			_store = store;
			_tables = tables;
			var secret = store.Get(SecretTable, "jwt");
			if (secret == null)
			{
				secret = new JObject { ["value"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)) };
				store.Put(SecretTable, "jwt", secret);
			}
			_secret = Convert.FromBase64String((string)secret["value"]);
		}

		public void Map(WebApplication app)
		{
			app.MapPost("/.auth/login/{provider}", async (HttpContext context, string provider) =>
			{
				var body = await Http.ReadBody(context) as JObject;
				var accessToken = (string)body?["access_token"] ?? "";
				var userId = provider.ToLowerInvariant() switch
				{
					"quavero" => PasswordLogin(accessToken),
					"facebook" or "google" => ProviderLogin(provider.ToLowerInvariant(), accessToken),
					_ => null
				};
				if (userId == null)
					return Http.Error(401, "Login failed.");
				if (Disabled(userId, 401) is IResult disabled)
					return disabled;
				return Http.Json(200, Session(userId));
			});

			// The server flow a web view opens: the stand-in provider signs in the account it last issued a token to (the
			// one signed in on its page) and sends the browser to the done page with the session in the fragment.
			app.MapGet("/.auth/login/{provider}", (HttpContext context, string provider) =>
			{
				var account = _store.Get(StandInAccountTable, provider.ToLowerInvariant());
				var userId = account == null ? null : ProviderLogin(provider.ToLowerInvariant(), (string)account["token"]);
				if (userId == null)
					return Http.Error(401, "Login failed.");
				if (Disabled(userId, 401) is IResult disabled)
					return disabled;
				return Results.Redirect($"{context.Request.Scheme}://{context.Request.Host}/.auth/login/done#token="
					+ Uri.EscapeDataString(Session(userId).ToString(Newtonsoft.Json.Formatting.None)));
			});

			app.MapPost("/.auth/stand-in/{provider}/token", async (HttpContext context, string provider) =>
			{
				var body = await Http.ReadBody(context) as JObject;
				var email = ((string)body?["email"])?.Trim().ToLowerInvariant();
				if (string.IsNullOrEmpty(email) || !(provider == "facebook" || provider == "google"))
					return Http.Error(400, "A provider (facebook or google) and an email are required.");
				var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
				_store.Put(ProviderTokenTable, token, new JObject { ["provider"] = provider, ["email"] = email, ["name"] = (string)body["name"] });
				_store.Put(StandInAccountTable, provider, new JObject { ["token"] = token });
				return Http.Json(200, new JObject { ["access_token"] = token });
			});
		}

		/// <summary>The caller's User id from a valid X-ZUMO-AUTH token, or null.</summary>
		public string UserId(HttpContext context)
		{
			var parts = context.Request.Headers["X-ZUMO-AUTH"].ToString().Split('.');
			if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(Sign(parts[0] + "." + parts[1]), Base64Url(parts[2])))
				return null;
			var payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url(parts[1])));
			return (long?)payload["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? (string)payload["sub"] : null;
		}

		/// <summary>
		/// For a disabled account (its User row deleted), the app-level error (an ErrorMessage of type Logout, the JSON
		/// text the app's sync handler reads from "message") with this status; else null.
		/// </summary>
		public IResult Disabled(string userId, int status) =>
			userId != null && (bool?)_store.Get("User", userId)?["deleted"] == true
				? Http.Error(status, new JObject { ["ErrorType"] = "Logout", ["ClientMessage"] = "This account has been disabled." }.ToString(Newtonsoft.Json.Formatting.None))
				: null;

		public bool HasToken(HttpContext context) => !string.IsNullOrEmpty(context.Request.Headers["X-ZUMO-AUTH"]);

		string PasswordLogin(string accessToken)
		{
			var split = accessToken.IndexOf(';');
			if (split <= 0 || split == accessToken.Length - 1)
				return null;
			var email = accessToken.Substring(0, split).Trim().ToLowerInvariant();
			var hash = accessToken.Substring(split + 1);
			return _store.Locked(() =>
			{
				var account = _store.Get(AccountTable, email);
				if (account == null)
				{
					var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
					var userId = CreateUser(email, null);
					_store.Put(AccountTable, email, new JObject { ["userId"] = userId, ["salt"] = salt, ["hash"] = Salted(salt, hash) });
					return userId;
				}
				var stored = (string)account["hash"];
				return stored != null && CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(stored),
					Convert.FromBase64String(Salted((string)account["salt"], hash))) ? (string)account["userId"] : null;
			});
		}

		string ProviderLogin(string provider, string accessToken)
		{
			var issued = string.IsNullOrEmpty(accessToken) ? null : _store.Get(ProviderTokenTable, accessToken);
			if (issued == null || (string)issued["provider"] != provider)
				return null;
			var email = (string)issued["email"];
			return _store.Locked(() =>
			{
				var account = _store.Get(AccountTable, email);
				if (account != null)
					return (string)account["userId"];
				var userId = CreateUser(email, (string)issued["name"]);
				_store.Put(AccountTable, email, new JObject { ["userId"] = userId, ["provider"] = provider });
				return userId;
			});
		}

		/// <summary>A new User and its UserProfile, sharing one id (the app reads a profile by its user's id); a new account is a Guest.</summary>
		string CreateUser(string email, string name)
		{
			var id = Guid.NewGuid().ToString("N");
			var names = (name ?? "").Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			var profile = new JObject { ["id"] = id, ["Email"] = email, ["UserType"] = "Guest" };
			if (names.Length > 0)
				profile["FirstName"] = names[0];
			if (names.Length > 1)
				profile["LastName"] = names[1];
			_tables.Insert("UserProfile", profile);
			_tables.Insert("User", new JObject { ["id"] = id, ["Email"] = email, ["Username"] = email, ["ProfileId"] = id });
			return id;
		}

		JObject Session(string userId) => new JObject { ["authenticationToken"] = Issue(userId), ["user"] = new JObject { ["userId"] = userId } };

		string Issue(string userId)
		{
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
			var payload = Base64Url(Encoding.UTF8.GetBytes(new JObject { ["sub"] = userId, ["iat"] = now, ["exp"] = now + 24 * 3600 }.ToString(Newtonsoft.Json.Formatting.None)));
			return header + "." + payload + "." + Base64Url(Sign(header + "." + payload));
		}

		byte[] Sign(string data) => HMACSHA256.HashData(_secret, Encoding.UTF8.GetBytes(data));

		static string Salted(string salt, string hash) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(salt + hash)));

		static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

		static byte[] Base64Url(string text)
		{
			try
			{
				var s = text.Replace('-', '+').Replace('_', '/');
				return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
			}
			catch (FormatException)
			{
				return Array.Empty<byte>();
			}
		}
	}
}
