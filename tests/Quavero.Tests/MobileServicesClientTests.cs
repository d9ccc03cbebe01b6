using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Tests.Support;
using Xunit;

namespace Quavero.Tests
{
	// The Mobile Apps client stand-in against the backend stand-in: the offline queue and push, pull and purge,
	// push errors through the sync handler, remote queries and custom APIs. (To be replaced by tests through
	// BaseRepository<T> once it builds.)
	public class MobileServicesClientTests
	{
		[Fact]
		public async Task Offline_changes_are_queued_collapsed_per_item_and_pushed_through_the_handler()
		{
			await using var backend = await BackendFixture.StartAsync();
			using var local = await LocalClient.StartAsync(backend, "guest@example.com", typeof(Group));
			var groups = local.Client.GetSyncTable<Group>();

			var group = new Group { Name = "Friday", CityId = "P" };
			await groups.InsertAsync(group);
			group.Name = "Saturday";
			await groups.UpdateAsync(group);
			var dropped = new Group { Name = "Dropped" };
			await groups.InsertAsync(dropped);
			await groups.DeleteAsync(dropped);
			Assert.Equal(404, (await backend.SendAsync(HttpMethod.Get, "/tables/Group/" + group.Id, local.Token)).Status);

			await local.Client.SyncContext.PushAsync();

			var pushed = Assert.Single(local.Handler.Operations);
			Assert.Equal(MobileServiceTableOperationKind.Insert, pushed.Kind);
			Assert.Equal("Saturday", (string)(await backend.SendAsync(HttpMethod.Get, "/tables/Group/" + group.Id, local.Token)).Body["Name"]);
			Assert.NotNull((await groups.LookupAsync(group.Id)).CreatedAt);
			Assert.Null(await groups.LookupAsync(dropped.Id));
			Assert.Contains(local.Store.Statements, s => s.StartsWith("UPDATE"));
		}

		[Fact]
		public async Task Pull_stores_the_query_rows_and_server_deletions_and_purge_clears_them()
		{
			await using var backend = await BackendFixture.StartAsync();
			using var local = await LocalClient.StartAsync(backend, "guest@example.com", typeof(Country));
			var countries = local.Client.GetSyncTable<Country>();
			var france = (string)(await backend.SendAsync(HttpMethod.Get, "/tables/Country", null)).Body.Single(c => (string)c["Name"] == "France")["id"];

			await countries.PullAsync("Countries", countries.CreateQuery().Where(c => c.IsActive), CancellationToken.None, new PullOptions { MaxPageSize = 1 });
			Assert.Equal(new[] { "France", "United Kingdom" }, (await countries.ToListAsync()).Select(c => c.Name).OrderBy(n => n));

			await backend.SendAsync(HttpMethod.Delete, "/tables/Country/" + france, local.Token);
			await countries.PullAsync("Countries", countries.CreateQuery().Where(c => c.IsActive));
			Assert.Equal("United Kingdom", Assert.Single(await countries.ReadAsync()).Name);

			// A table with queued changes is purged only when forced, which drops the changes too.
			await countries.InsertAsync(new Country { Name = "Spain" });
			await Assert.ThrowsAsync<InvalidOperationException>(() => countries.PurgeAsync("Countries", countries.CreateQuery(), CancellationToken.None));
			await local.Client.GetSyncTable("Country").PurgeAsync(true);
			await local.Client.SyncContext.PushAsync();
			Assert.Empty(await countries.ReadAsync());
			Assert.Empty(local.Handler.Operations);
		}

		[Fact]
		public async Task A_refused_push_reaches_the_handler_and_failed_calls_carry_request_and_response()
		{
			await using var backend = await BackendFixture.StartAsync();
			using var local = await LocalClient.StartAsync(backend, "guest@example.com", typeof(Group));
			var (_, existing) = await backend.SendAsync(HttpMethod.Post, "/tables/Group", local.Token, new JObject { ["Name"] = "Theirs" });
			var groups = local.Client.GetSyncTable<Group>();
			await groups.InsertAsync(new Group { Id = (string)existing["id"], Name = "Mine" });

			var failed = await Assert.ThrowsAsync<MobileServicePushFailedException>(() => local.Client.SyncContext.PushAsync());
			var error = Assert.Single(failed.PushResult.Errors);
			Assert.Equal((HttpStatusCode.Conflict, "Theirs", "Mine"), (error.Status, (string)error.Result["Name"], (string)error.Item["Name"]));

			local.Handler.Discard = true;
			await local.Client.SyncContext.PushAsync();
			Assert.Null(await groups.LookupAsync((string)existing["id"]));

			var lookup = await Assert.ThrowsAsync<MobileServiceInvalidOperationException>(() => local.Client.GetTable<Group>().LookupAsync("missing"));
			Assert.Equal((HttpStatusCode.NotFound, "/tables/Group/missing"), (lookup.Response.StatusCode, lookup.Request.RequestUri.AbsolutePath));
			local.Client.CurrentUser = null;
			var refused = await Assert.ThrowsAsync<MobileServiceInvalidOperationException>(() => local.Client.InvokeApiAsync("/api/feedback", new JObject(), HttpMethod.Post, null));
			Assert.Equal(HttpStatusCode.Unauthorized, refused.Response.StatusCode);
		}

		[Fact]
		public async Task Remote_queries_filter_order_count_and_page_and_custom_apis_send_the_token()
		{
			await using var backend = await BackendFixture.StartAsync();
			using var local = await LocalClient.StartAsync(backend, "guest@example.com");
			var query = local.Client.GetTable<Country>().CreateQuery().Where(c => c.IsActive).OrderByDescending(c => c.Name);

			var first = await query.Take(1).IncludeTotalCount().ToCollectionAsync();
			Assert.Equal((2L, "United Kingdom"), (first.TotalCount, Assert.Single(first).Name));
			var paged = new MobileServiceCollection<Country>(query, 1);
			while (paged.HasMoreItems)
				await paged.LoadMoreItemsAsync();
			Assert.Equal(new[] { "United Kingdom", "France" }, paged.Select(c => c.Name));

			await local.Client.InvokeApiAsync<JObject, JToken>("/api/feedback", body: new JObject { ["Feedback"] = "More clubs" }, method: HttpMethod.Post, parameters: null);
			Assert.Equal("More clubs", (string)Assert.Single(backend.Server.Records("Feedback"))["Feedback"]);
		}

		// A signed-in client with its local store (a temporary file) defined as the app defines it.
		sealed class LocalClient : IDisposable
		{
			public MobileServiceClient Client { get; private set; }
			public RecordingStore Store { get; private set; }
			public RecordingHandler Handler { get; } = new RecordingHandler();
			public string Token { get; private set; }
			string _path;

			public static async Task<LocalClient> StartAsync(BackendFixture backend, string email, params Type[] tables)
			{
				var local = new LocalClient { Client = new MobileServiceClient(backend.Url), _path = Path.Combine(Path.GetTempPath(), "quavero-local-" + Guid.NewGuid().ToString("N") + ".db") };
				var (token, userId) = await backend.LoginAsync(email);
				local.Token = token;
				local.Client.CurrentUser = new MobileServiceUser(userId) { MobileServiceAuthenticationToken = token };
				local.Store = new RecordingStore(local._path);
				var settings = local.Client.SerializerSettings;
				foreach (var type in tables)
				{
					var contract = (Newtonsoft.Json.Serialization.JsonObjectContract)settings.ContractResolver.ResolveContract(type);
					var item = JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(Activator.CreateInstance(type), settings), settings);
					foreach (var property in item.Properties().Where(p => p.Value.Type == JTokenType.Null).ToList())
					{
						var propertyType = contract.Properties[property.Name].PropertyType;
						propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
						property.Value = propertyType == typeof(string) ? "" : propertyType.IsValueType ? new JValue(Activator.CreateInstance(propertyType)) : new JObject();
					}
					local.Store.DefineTable(settings.ContractResolver.ResolveTableName(type), item);
				}
				await local.Client.SyncContext.InitializeAsync(local.Store, local.Handler);
				return local;
			}

			public void Dispose() => File.Delete(_path);
		}

		sealed class RecordingStore : MobileServiceSQLiteStore
		{
			public List<string> Statements { get; } = new List<string>();

			public RecordingStore(string fileName) : base(fileName) { }

			protected override void ExecuteNonQueryInternal(string sql, IDictionary<string, object> parameters)
			{
				Statements.Add(sql);
				base.ExecuteNonQueryInternal(sql, parameters);
			}

			protected override IList<JObject> ExecuteQueryInternal(TableDefinition table, string sql, IDictionary<string, object> parameters)
			{
				Statements.Add(sql);
				return base.ExecuteQueryInternal(table, sql, parameters);
			}
		}

		sealed class RecordingHandler : IMobileServiceSyncHandler
		{
			public List<IMobileServiceTableOperation> Operations { get; } = new List<IMobileServiceTableOperation>();
			public bool Discard { get; set; }

			public Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation)
			{
				Operations.Add(operation);
				return operation.ExecuteAsync();
			}

			public async Task OnPushCompleteAsync(MobileServicePushCompletionResult result)
			{
				foreach (var error in result.Errors.Where(e => Discard))
				{
					error.Handled = true;
					await error.CancelAndDiscardItemAsync();
				}
			}
		}
	}
}
