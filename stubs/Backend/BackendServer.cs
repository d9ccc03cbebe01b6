// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): starts the server on 127.0.0.1, in this
// process (tests) or as the program. The rows live in a SQLite file; an empty database is first filled from
// seed.json (properties named "<Name>DayOffset" become "<Name>" = today 00:00 UTC plus that many days).
using System.Net;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Backend
{
	public sealed class BackendServer : IAsyncDisposable
	{
		WebApplication _app;
		ChatHub _hub;
		Store _store;

		/// <summary>The server's address, e.g. http://127.0.0.1:5123/ .</summary>
		public Uri BaseUri { get; private set; }

		/// <summary>BaseUri without the trailing slash, as the app's settings take it.</summary>
		public string Url => BaseUri.ToString().TrimEnd('/');

		/// <summary>Payments are declined unless the in-process caller (a test) sets this.</summary>
		public bool AcceptPayments { get; set; }

		/// <summary>Starts the backend on 127.0.0.1:port (0 = any free port) with its rows in dbPath (default: $BACKEND_DB or backend.db in the working directory).</summary>
		public static async Task<BackendServer> StartAsync(int port = 0, string dbPath = null)
		{
			var server = new BackendServer();
			var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
			builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
			var app = builder.Build();

			var store = new Store(dbPath ?? Environment.GetEnvironmentVariable("BACKEND_DB") ?? Path.Combine(Directory.GetCurrentDirectory(), "backend.db"));
			var tables = new Tables(store);
			var auth = new Auth(store, tables);
			if (store.Get("_Seeded", "seed") == null)
			{
				Seed(tables, Path.Combine(AppContext.BaseDirectory, "seed.json"));
				store.Put("_Seeded", "seed", new JObject { ["at"] = Tables.Now() });
			}

			server._hub = new ChatHub(auth, tables, store);
			tables.Map(app, auth);
			auth.Map(app);
			new Apis(store, auth, server, tables).Map(app);
			server._hub.Map(app);
			app.Lifetime.ApplicationStopping.Register(server._hub.CloseAll);

			await app.StartAsync();
			server._app = app;
			server._store = store;
			var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			server.BaseUri = new Uri(address.TrimEnd('/') + "/");
			return server;
		}

		/// <summary>The records the server keeps outside the tables: PushRegistration, PushNotification, Feedback, PhoneNumber, CallLog, Payment.</summary>
		public List<JObject> Records(string kind) => _store.All("_" + kind);

		/// <summary>Completes when the host is asked to stop (Ctrl+C or SIGTERM when run as the program).</summary>
		public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

		public async Task StopAsync()
		{
			if (_app == null)
				return;
			_hub.CloseAll();
			await _app.StopAsync();
			await _app.DisposeAsync();
			_app = null;
		}

		public async ValueTask DisposeAsync() => await StopAsync();

		static void Seed(Tables tables, string path)
		{
			var today = DateTime.UtcNow.Date;
			foreach (var table in ((JObject)Store.Parse(File.ReadAllText(path))).Properties())
				foreach (var row in table.Value.OfType<JObject>())
				{
					foreach (var offset in row.Properties().Where(p => p.Name.EndsWith("DayOffset")).ToList())
					{
						row[offset.Name.Substring(0, offset.Name.Length - "DayOffset".Length)] = today.AddDays((double)offset.Value).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
						offset.Remove();
					}
					tables.Insert(table.Name, row);
				}
		}
	}
}
