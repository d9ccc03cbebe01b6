using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.ViewModels;
using Quavero.Tests.Support;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// The start as the host does it (SetStartPage's paths): a first start picks a city, a stored city opens the guest
	// main view, a stored user gets the main view of the stored mode, and a launching notification opens its page.
	public class StartTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own settings directory, so what one start stores never leaks into
		/// another test.
		/// </summary>
		readonly string _dataDir = Path.Combine(Path.GetTempPath(), "quavero-start-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			// Directory.Delete also throws an IOException when the directory was never created,
			// which is ignored.
			try
			{
				Directory.Delete(_dataDir, true);
			}
			catch (IOException)
			{
			}
		}

		/// <summary>
		/// The stack is read on the main thread, where the pages live.
		/// </summary>
		static Task<string> StackOf(App app) => Device.InvokeOnMainThreadAsync(() => HostApp.DescribeNavigationStack(app));

		[Fact]
		public async Task First_start_asks_for_the_city_and_the_next_start_opens_the_guest_main_view_of_it()
		{
			await using var backend = await BackendFixture.StartAsync();
			var app = await HostApp.StartAsync(backend.Url, dataDir: _dataDir);
			Assert.Contains("InitialCitySelectionPage", await StackOf(app));
			var citySelection = (ListViewModel<City>)((NavigationPage)app.MainPage).CurrentPage.BindingContext;

			// The user picks London.
			var (_, cities) = await backend.SendAsync(HttpMethod.Get, "/tables/City", null);
			var london = cities.First(c => (string)c["Name"] == "London").ToObject<City>();
			await Device.InvokeOnMainThreadAsync(() => citySelection.ItemTapped.Execute(london));
			// The user closes the app once its guest view shows, the city kept.
			for (var i = 0; i < 100 && !(await StackOf(app)).Contains("(NonLoggedGuestMainViewModel)"); i++)
				await Task.Delay(100);

			// A second start on the same data directory acts as a restart and finds the city
			// stored by the tap.
			app = await HostApp.StartAsync(backend.Url, dataDir: _dataDir);
			var stack = await StackOf(app);
			Assert.Contains("(NonLoggedGuestMainViewModel)", stack);
			Assert.Contains("tab: WhatsOnPage \"What's on\" (WhatsOnViewModel)", stack);
			Assert.Contains("tab: CityClubsPage \"Clubs\" (CityClubsViewModel)", stack);
			Assert.Equal(london.Id, app.CurrentCity.Id);
		}

		[Fact]
		public async Task Stored_user_gets_the_main_view_of_the_stored_mode_and_the_launching_notification_opens_its_page()
		{
			await using var backend = await BackendFixture.StartAsync();
			var (token, userId) = await backend.LoginAsync("promoter@example.com");
			var (_, cities) = await backend.SendAsync(HttpMethod.Get, "/tables/City", null);
			var (_, me) = await backend.SendAsync(HttpMethod.Get, "/tables/User/me", token);
			// What the login stored on an earlier run.
			Environment.SetEnvironmentVariable("QUAVERO_DATA_DIR", _dataDir);
			// Settings are stored as JSON under the setting's name, the form a login writes them
			// in.
			Store(AppSettings.AppUser, me);
			Store(AppSettings.AzureAccessToken, token);
			Store(AppSettings.AzureMobileUserId, userId);
			Store(AppSettings.AppMode, AppMode.PromoterMode);
			Store(AppSettings.CurrentCity, cities[0]);
			var transaction = new Transaction { Id = Guid.NewGuid().ToString("N"), UserId = userId };
			var notification = new PushNotification { Type = PushNotificationType.TransactionCreated, AdditionalData = JsonConvert.SerializeObject(transaction), ToId = userId };

			var app = await HostApp.StartAsync(backend.Url, notification, _dataDir);

			var stack = await StackOf(app);
			Assert.StartsWith("MasterDetailPage", stack);
			Assert.Contains("drawer: DrawerMenuPage", stack);
			Assert.Contains("(PromoterMainViewModel)", stack);
			Assert.Equal(userId, app.CurrentUser.Id);
			// The notification's page opens after the start returns, so the stack is polled for up
			// to 10 seconds (100 × 100 ms).
			for (var i = 0; i < 100 && !stack.Contains("TransactionDetailPage"); i++)
			{
				await Task.Delay(100);
				stack = await StackOf(app);
			}
			Assert.Contains("TransactionDetailPage", stack);
		}

		static void Store(AppSettings setting, object value) => Preferences.Set(setting.ToString(), JsonConvert.SerializeObject(value));
	}
}
