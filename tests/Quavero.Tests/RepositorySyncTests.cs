using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Tests.Support;
using Xunit;

namespace Quavero.Tests
{
	// The offline store through the app's own repositories (BaseRepository<T>, as the app's container builds them) against
	// the backend stand-in: changes made offline and pushed, pull and purge by query id, push errors decided by
	// QuaveroSyncContextHandler, and the paged lists the list pages read.
	public class RepositorySyncTests
	{
		const string London = "e0b2cf28fd6b44dfb0a2acbc4beb6e65";

		/// <summary>The app started as the host starts it, signed in, once its start caching is over (the countries come last).</summary>
		static async Task<JobSession> Start()
		{
			var s = await JobSession.StartAsync();
			await s.WaitUntil(async () => (await s.Resolve<ICountryRepository>().GetAllCountries(false)).Count() == 2);
			return s;
		}

		/// <summary>The phone loses its connection (false), finds it again (true), or follows this machine (null).</summary>
		static Task Online(JobSession s, bool? connected) => s.Main(() => ((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(connected));

		static string[] Names<T>(IEnumerable<T> rows, Func<T, string> name) => rows.Select(name).OrderBy(n => n, StringComparer.Ordinal).ToArray();

		[Fact]
		public async Task A_club_added_and_renamed_offline_waits_in_the_queue_and_goes_up_once_without_its_nested_medias()
		{
			await using var s = await Start();
			var clubs = s.Resolve<IClubRepository>();
			var london = (await s.Backend.SendAsync(HttpMethod.Get, "/tables/City/" + London, null)).Body.ToObject<City>();
			var club = new Club { Name = "Night Owl", CityId = London, City = london, IsActive = true, Medias = new System.Collections.ObjectModel.ObservableCollection<Media> { new Media { Id = "m1" } } };
			try
			{
				await Online(s, false);
				await clubs.InsertAsync(club);
				club.Name = "Night Owl Bar";
				await clubs.UpdateAsync(club);
				Assert.Equal(404, (await s.Backend.SendAsync(HttpMethod.Get, "/tables/Club/" + club.Id, s.Token)).Status);
				Assert.Equal("Night Owl Bar", (await clubs.Get(club.Id, false)).Name);

				await Online(s, true);
				await clubs.PushAsync();
			}
			finally
			{
				await Online(s, null);
			}
			var row = await s.Row("Club", club.Id);
			Assert.Equal(("Night Owl Bar", false), ((string)row["Name"], row["Medias"]?.HasValues ?? false));
			// The server's copy is kept in the local table.
			Assert.Equal((DateTimeOffset?)row["createdAt"], (await clubs.Get(club.Id, false)).CreatedAt);
		}

		[Fact]
		public async Task Pull_brings_the_new_and_deleted_rows_and_a_purged_table_is_refilled_whole_only_once_its_query_id_is_forgotten()
		{
			await using var s = await Start();
			var countries = s.Resolve<ICountryRepository>();
			var france = Assert.Single(await countries.GetAll(c => c.Name == "France", false));
			await s.Backend.SendAsync(HttpMethod.Delete, "/tables/Country/" + france.Id, s.Token);
			await s.Insert("Country", new JObject { ["Name"] = "Spain", ["IsActive"] = true, ["TelephoneCode"] = "+34", ["PhoneDigits"] = 9 });

			await countries.CacheCountries();
			Assert.Equal(new[] { "Spain", "United Kingdom" }, Names(await countries.GetAllCountries(false), c => c.Name));

			// A purge by query empties the table but keeps the "Countries" sync state: the next pull brings only the rows
			// changed since the last one.
			await countries.PurgeAsync(countries.GetLocalTableQuery());
			Assert.Empty(await countries.GetAllCountries(false));
			await countries.CacheCountries();
			Assert.Equal("Spain", Assert.Single(await countries.GetAllCountries(false)).Name);
			await countries.PurgeAsync("Countries");
			await countries.CacheCountries();
			Assert.Equal(new[] { "Spain", "United Kingdom" }, Names(await countries.GetAllCountries(false), c => c.Name));
		}

		[Fact]
		public async Task The_sync_handler_drops_an_insert_the_backend_refuses_as_a_conflict_and_never_sends_the_local_only_notifications()
		{
			await using var s = await Start();
			var clubs = s.Resolve<IClubRepository>();
			var notifications = s.Resolve<IPushNotificationRepository>();
			var theirs = (string)(await s.Insert("Club", new JObject { ["Name"] = "Theirs", ["CityId"] = London, ["IsActive"] = true }))["id"];
			var notification = new PushNotification("Hello", "ChatMessageReceived", "{}");
			await notifications.InsertAsync(notification);

			// Pushed at once: the backend answers 409 with its row; an insert refused is cancelled and its row discarded.
			await clubs.InsertAsync(new Club { Id = theirs, Name = "Mine", CityId = London, IsActive = true });
			Assert.Null(await clubs.Get(theirs, false));
			Assert.Equal("Theirs", (string)(await s.Row("Club", theirs))["Name"]);
			// The notification went through the same push: excluded, it was not sent (the backend has no such table).
			Assert.NotNull(await notifications.Get(notification.Id, false));
		}

		[Fact]
		public async Task A_list_gets_the_remote_rows_newest_first_into_the_cache_and_pages_through_the_local_rows_in_order()
		{
			await using var s = await Start();
			var clubs = s.Resolve<IClubRepository>();
			await s.Insert("Club", new JObject { ["Name"] = "Night Owl", ["CityId"] = "P", ["IsActive"] = true, ["IsHidden"] = false, ["WorkingDays"] = 0, ["MinimumAge"] = 18 });

			var remote = await clubs.GetAll(c => c.IsActive, true, latestFirst: true);
			Assert.Equal(("Night Owl", 4), (remote.First().Name, remote.Count()));

			var page = await clubs.GetMobileServiceCollection(clubs.GetLocalTableQuery().Where(c => c.CityId == "P").OrderBy(c => c.Name), 1);
			while (page.HasMoreItems)
				await page.LoadMoreItemsAsync(1);
			Assert.Equal(new[] { "Le Cercle", "Night Owl" }, page.Select(c => c.Name));
		}
	}
}
