using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Backend;
using Newtonsoft.Json.Linq;

namespace Quavero.Tests.Support
{
	// Starts the stand-in backend in this process on 127.0.0.1 (a free port, a fresh database seeded from seed.json),
	// and talks to it over plain HTTP. `await using var backend = await BackendFixture.StartAsync();`
	public sealed class BackendFixture : IAsyncDisposable
	{
		readonly string _dbPath;
		readonly HttpClient _http = new HttpClient();

		public BackendServer Server { get; }
		public string Url => Server.Url;

		BackendFixture(BackendServer server, string dbPath)
		{
			Server = server;
			_dbPath = dbPath;
		}

		public static async Task<BackendFixture> StartAsync()
		{
			var dbPath = Path.Combine(Path.GetTempPath(), "quavero-backend-" + Guid.NewGuid().ToString("N") + ".db");
			return new BackendFixture(await BackendServer.StartAsync(0, dbPath), dbPath);
		}

		/// <summary>Signs in with the app's own login (creating the account on first use); returns the token and User id.</summary>
		public async Task<(string Token, string UserId)> LoginAsync(string email, string password = "secret")
		{
			// The hash the app sends: MD5 of the password, Base64.
			var hash = Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(password)));
			var (status, body) = await SendAsync(HttpMethod.Post, "/.auth/login/quavero", null, new JObject { ["access_token"] = email + ";" + hash });
			if (status != 200)
				throw new InvalidOperationException($"Login of {email} failed: {status}");
			return ((string)body["authenticationToken"], (string)body["user"]["userId"]);
		}

		public async Task<(int Status, JToken Body)> SendAsync(HttpMethod method, string path, string token, JToken body = null)
		{
			var request = new HttpRequestMessage(method, Url + path);
			request.Headers.Add("ZUMO-API-VERSION", "2.0.0");
			if (token != null)
				request.Headers.Add("X-ZUMO-AUTH", token);
			if (body != null)
				request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
			using var response = await _http.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			return ((int)response.StatusCode, string.IsNullOrEmpty(text) ? null : JToken.Parse(text));
		}

		/// <summary>The bytes the media storage serves for a media URL the app reads, or null when it has none.</summary>
		public async Task<byte[]> Served(string mediaUrl)
		{
			using var response = await _http.GetAsync(Url + "/medias/" + mediaUrl.Split('/')[^1]);
			return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : null;
		}

		public async ValueTask DisposeAsync()
		{
			await Server.StopAsync();
			_http.Dispose();
			Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
			File.Delete(_dbPath);
		}
	}
}
