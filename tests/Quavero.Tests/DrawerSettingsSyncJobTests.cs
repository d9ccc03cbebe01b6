using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host;
using Quavero.Host.Platform;
using Quavero.Host.Services;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services.Implementations;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// Settings, the drawer and its pages, the guest/promoter switch and caching, sync,
	// telemetry and links, from the drawer of the app started as the host starts it, signed in as Max (London).
	public class DrawerSettingsSyncJobTests
	{
		/// <summary>
		/// The id of a city row the backend fixture holds; the app's current city is read from it
		/// at start.
		/// </summary>
		const string London = "e0b2cf28fd6b44dfb0a2acbc4beb6e65";

		[Fact]
		public async Task the_drawer_shows_the_user_and_reloads_him_and_settings_save_the_notification_switches()
		{
			await using var s = await S.StartAsync();
			Assert.Equal("Max", s.Drawer.UserName);
			// The drawer of a Guest user in guest mode, in the order shown.
			Assert.Equal(new[] { QuaveroRes.HowToGoOut, "ApplyForPromoterAccess", QuaveroRes.GoOut, QuaveroRes.MakeMoney, "MyProfile", "Menu_InviteFriends", "Transactions",
				"NotModelMenuItem", "Settings", QuaveroRes.Blog, QuaveroRes.Feedback, "About" }, s.Drawer.MenuItems.Select(i => i.DisplayName));

			// The profile changed on the server: pull to refresh shows it, and leaves the server's row as it was.
			await s.Patch(new JObject { ["FirstName"] = "Maxine", ["UserType"] = (int)UserType.Model });
			await s.Main(() => s.Drawer.Refresh.Execute(null));
			// WaitFor returns once the lambda gives non-null, so "" means done and null means keep
			// waiting.
			await s.WaitFor(() => s.Drawer.UserName == "Maxine" && s.Drawer.MenuItems.Any(i => i.DisplayName == "ModelMenuItem") ? "" : null);
			var row = (await s.Profile()).ToObject<UserProfile>();
			// The refresh writes nothing stale back over the server's row.
			Assert.Equal(("Maxine", UserType.Model), (row.FirstName, row.UserType));

			var settings = await s.OpenSettings();
			Assert.Contains("SettingsPage", await s.Stack());
			await s.Choose(settings, QuaveroRes.EmailNotifications);
			await s.WaitUntil(async () => !(bool)(await s.Profile())["IsEmailNotificationsEnabled"]);
			await s.Choose(settings, QuaveroRes.PushNotifications);
			// Turning push off also turns new-group notifications off and disables that entry.
			await s.WaitUntil(async () => (await s.Profile()).Value<bool>("IsPushNotificationsEnabled") == false && (await s.Profile()).Value<bool>("IsNewGroupNotificationsEnabled") == false);
			Assert.False(S.Entry(settings, QuaveroRes.NewGroupPushNotifications).IsEnabled);
		}

		[Fact]
		public async Task clearing_the_cache_keeps_clubs_and_logging_out_opens_the_guest_view()
		{
			await using var s = await S.StartAsync();
			var clubs = s.Resolve<IClubRepository>();
			var profiles = s.Resolve<IUserProfileRepository>();
			// The clubs must be cached first, or the count after clearing would prove nothing.
			await s.WaitUntil(async () => (await clubs.GetAll(c => c.CityId == London, false)).Any());
			var settings = await s.OpenSettings();

			await s.Choose(settings, QuaveroRes.ClearCache);
			Assert.Equal(QuaveroRes.AreYouSurePurgeLocalDb, await s.Said());
			await s.WaitUntil(async () => await profiles.Get(s.UserId, false) == null);
			// The profile row is purged, but both London clubs stay in the local store.
			Assert.Equal(2, (await clubs.GetAll(c => c.CityId == London, false)).Count());

			await s.Choose(settings, QuaveroRes.Logout);
			Assert.Equal(QuaveroRes.LogoutMessage, await s.Said());
			await s.WaitFor(async () => (await s.Stack()).Contains("(NonLoggedGuestMainViewModel)") ? "" : null);
			Assert.Null(s.App.CurrentUser);
			// Logging out also removes the stored session, so the next start is a guest start.
			Assert.Null(Preferences.Get(AppSettings.AppUser.ToString(), null));
		}

		[Fact]
		public async Task an_admin_sets_admin_mode_and_the_tester_flag_sends_a_test_push_and_wipes_the_database_at_the_next_launch()
		{
			// Only with IsAppAdmin do the admin entries appear in the settings.
			await using var s = await S.StartAsync(profile: new JObject { ["IsAppAdmin"] = true });
			var settings = await s.OpenSettings();
			await s.Choose(settings, QuaveroRes.AdminMode);
			await s.WaitUntil(() => Task.FromResult(s.App.AdminMode));
			await s.Choose(settings, QuaveroRes.IsTester);
			await s.WaitUntil(async () => (await s.Profile()).Value<bool>("IsTester"));
			await s.Choose(settings, QuaveroRes.TestPushNotification);
			await s.WaitUntil(() => Task.FromResult(s.Backend.Server.Records("PushNotification").Any(n => (string)n["ToId"] == s.UserId)));

			await s.Choose(settings, QuaveroRes.WipeDbNextLaunch);
			// A stored version of "0" no longer matches DbVersion, so the next start drops the
			// local rows and stores the current version.
			Assert.Equal("0", Preferences.Get(AppSettings.CurrentDeviceDbVersion.ToString(), null));
			// Written after the flag is set, so its absence after the restart shows the wipe
			// happens at launch, not at the tap.
			await s.Resolve<IPushNotificationRepository>().InsertAsync(new PushNotification { Id = "kept-on-this-device", Message = "Hi" }, false);
			await s.Restart();
			Assert.Null(await s.Resolve<IPushNotificationRepository>().Get("kept-on-this-device"));
			Assert.Equal(QuaveroMobileServiceClient.DbVersion.ToString(), Preferences.Get(AppSettings.CurrentDeviceDbVersion.ToString(), null));
		}

		[Fact]
		public async Task help_tells_how_to_go_out_go_out_starts_the_group_wizard_and_home_returns_to_the_main_view()
		{
			await using var s = await S.StartAsync();
			await s.Tap(QuaveroRes.HowToGoOut);
			var help = await s.Shown<TextViewModel>();
			Assert.Equal((QuaveroRes.HowToGoOut, QuaveroRes.HelpPageDescriptionForGuest), (help.Title, help.Description));

			await s.Tap(QuaveroRes.GoOut);
			await s.Shown<GroupWhenViewModel>();
			await s.Main(() => s.Drawer.GoToHome.Execute(null));
			await s.WaitFor(async () => await s.Stack() is var stack && stack.Contains("(GuestMainViewModel)") && !stack.Contains("GroupWhenPage") ? "" : null);
		}

		[Fact]
		public async Task feedback_written_offline_is_sent_once_back_online()
		{
			await using var s = await S.StartAsync();
			await s.Online(false);
			await s.Tap(QuaveroRes.Feedback);
			var feedback = await s.Shown<SendFeedbackViewModel>();
			await s.Main(() => { feedback.FeedbackText = "Love the app"; feedback.SendCommand.Execute(null); });
			// The page closes even though the send cannot reach the server.
			await s.WaitFor(() => s.Navigation.CurrentViewModel is SendFeedbackViewModel ? null : "");
			Assert.Empty(s.Backend.Server.Records("Feedback"));

			await s.Online(true);
			await s.Tap(QuaveroRes.Feedback);
			await s.WaitUntil(() => Task.FromResult(s.Backend.Server.Records("Feedback").Any(f => (string)f["Feedback"] == "Love the app" && (string)f["FeedbackType"] == nameof(FeedbackType.Feedback))));
		}

		[Fact]
		public async Task about_copies_the_version_and_opens_the_terms_and_the_links()
		{
			await using var s = await S.StartAsync();
			await s.Tap("About");
			var about = await s.Shown<AboutViewModel>();
			await s.Main(() => about.CopyVersion.Execute(null));
			Assert.Equal(QuaveroRes.VersionCopied, await s.Said());
			Assert.Equal(about.VersionInfo, await Clipboard.GetTextAsync());
			Assert.Contains(new DeviceInfoService().PackageName, about.VersionInfo);

			await s.Main(() => about.OpenUrl.Execute("Instagram"));
			Assert.Equal("https://www.instagram.com/ExampleVenueApp", ((HostPlatformServices)Device.PlatformServices).LastOpenedUri.OriginalString);
			await s.Main(() => about.GoToTerms.Execute(null));
			Assert.Equal("https://www.venueapp.example/TermsAndConditions", (await s.Shown<WebViewModel>()).Url);
		}

		[Fact]
		public async Task applying_for_promoter_access_asks_for_a_phone_then_sends_the_clubs_picked_as_the_application()
		{
			// A null number makes the application ask for a phone first.
			await using var s = await S.StartAsync(profile: new JObject { ["PhoneNumber"] = null });
			await s.Tap("ApplyForPromoterAccess");
			Assert.Equal(QuaveroRes.AreYouSureApplyPromoterLicense, await s.Said());
			Assert.Equal(QuaveroRes.NeedPromoterContact, await s.Said());
			await s.Shown<EditProfileViewModel>();

			// The number saved, as the profile page saves it.
			var profiles = s.Resolve<IUserProfileRepository>();
			var profile = await profiles.Get(s.UserId);
			profile.PhoneNumber = "+447911123456";
			await profiles.UpdateAsync(profile);
			await s.Tap("ApplyForPromoterAccess");
			Assert.Equal(QuaveroRes.AreYouSureApplyPromoterLicense, await s.Said());
			Assert.Equal(QuaveroRes.SelectClubsYouHostAt, await s.Said());
			var clubs = await s.Shown<ClubMultiSelectionViewModel>();
			// Wait until loading is over and the list holds the club.
			var vault = await s.WaitFor(() => clubs.IsBusy ? null : clubs.SelectableItems?.FirstOrDefault(c => c.Item.Name == "The Vault"));
			await s.Main(() => { clubs.SelectableSelectedItem = vault; clubs.Done.Execute(null); });

			var application = await s.Shown<SendFeedbackViewModel>();
			await s.Main(() => application.FeedbackText = "Hi there");
			// A text this short keeps sending disabled.
			Assert.False(application.CanSendFeedback);
			await s.Main(() => { application.FeedbackText = "I fill tables every weekend"; application.SendCommand.Execute(null); });
			await s.WaitUntil(() => Task.FromResult(s.Backend.Server.Records("Feedback").Any()));
			// Exactly one feedback row: the application, carrying the clubs picked.
			var sent = s.Backend.Server.Records("Feedback").Single();
			Assert.Equal(nameof(FeedbackType.ApplyForPromoterLicense), (string)sent["FeedbackType"]);
			Assert.Contains("The Vault", (string)sent["Feedback"]);
		}

		[Fact]
		public async Task a_retailer_switches_to_promoter_mode_once_his_phone_is_valid_and_the_terms_accepted_and_back_at_once()
		{
			// A number in local form does not count as valid; the international form below does.
			await using var s = await S.StartAsync(UserType.Retailer, profile: new JObject { ["PhoneNumber"] = "07911 123456" });
			await s.Tap("SwitchFromGuestMode");
			Assert.Equal(QuaveroRes.NeedPromoterContact, await s.Said());
			await s.Shown<EditProfileViewModel>();
			Assert.Equal(AppMode.GuestMode, s.App.AppMode);

			await s.Main(() => s.App.CurrentUser.Profile.PhoneNumber = "+447911123456");
			await s.Tap("SwitchFromGuestMode");
			var terms = await s.WaitFor(() => s.Navigation.CurrentModalViewModel as PromoterTermsViewModel);
			// Still guest mode: the switch waits for the terms to be accepted.
			Assert.Equal(AppMode.GuestMode, s.App.AppMode);
			await s.Main(() => terms.AcceptCommand.Execute(null));
			await s.WaitFor(async () => (await s.Stack()).Contains("(PromoterMainViewModel)") ? "" : null);
			// The mode is stored in Preferences as JSON.
			Assert.Equal(AppMode.PromoterMode, JsonConvert.DeserializeObject<AppMode>(Preferences.Get(AppSettings.AppMode.ToString(), null)));
			await s.Shown<HowToPromoteViewModel>();

			// Switching back asks for nothing.
			await s.Tap("SwitchFromPromoterMode");
			await s.WaitFor(async () => (await s.Stack()).Contains("(GuestMainViewModel)") ? "" : null);
			Assert.Equal(AppMode.GuestMode, s.App.AppMode);
		}

		[Fact]
		public async Task a_user_type_change_by_push_updates_the_drawer_and_its_tap_opens_promoter_mode()
		{
			await using var s = await S.StartAsync();
			var change = new PushNotification { Type = PushNotificationType.ChangeUserType, ToId = s.UserId,
				AdditionalData = JsonConvert.SerializeObject(new UserProfile { Id = s.UserId, UserType = UserType.PromoterUser }) };
			var firebase = new MyFirebaseMessagingService();
			await firebase.OnMessageReceived(new Dictionary<string, string> { ["message"] = "You are a promoter now", ["type"] = change.Type.ToString(), ["additionalData"] = change.AdditionalData, ["toId"] = s.UserId });
			// The apply entry disappears once the user is a promoter.
			await s.WaitFor(() => s.Drawer.MenuItems.Any(i => i.DisplayName == "ApplyForPromoterAccess") ? null : "");
			Assert.Equal(UserType.PromoterUser, s.App.CurrentUser.Profile.UserType);

			await firebase.Tap(change);
			await s.WaitFor(async () => (await s.Stack()).Contains("(PromoterMainViewModel)") ? "" : null);
			Assert.Equal(AppMode.PromoterMode, s.App.AppMode);
		}

		[Fact]
		public async Task the_start_of_a_signed_in_user_caches_his_memberships_and_the_countries()
		{
			// The seed runs before the session is stored, so the membership is on the server when
			// the app starts.
			await using var s = await S.StartAsync(seed: s => s.Insert("Membership", new JObject { ["UserId"] = s.UserId, ["Type"] = "TableBlock", ["Value"] = "2", ["AccessType"] = 0 }));
			await s.WaitUntil(async () => (await s.Resolve<IMembershipRepository>().GetAll(m => m.UserId == s.UserId, false)).Any());
			await s.WaitUntil(async () => (await s.Resolve<ICountryRepository>().GetAll(c => true, false)).Count() == 2);
		}

		[Fact]
		public async Task a_setting_changed_offline_reaches_the_backend_once_back_online()
		{
			await using var s = await S.StartAsync();
			var settings = await s.OpenSettings();
			await s.Online(false);
			await s.Choose(settings, QuaveroRes.EmailNotifications);
			// The change lands locally while the server still holds the old value.
			await s.WaitUntil(async () => (await s.Resolve<IUserProfileRepository>().Get(s.UserId, false)).IsEmailNotificationsEnabled == false);
			Assert.True((await s.Profile()).Value<bool>("IsEmailNotificationsEnabled"));

			// The user leaves the app to turn the network on, and comes back.
			await s.Main(() => s.App.SendSleep());
			await s.Main(() => s.App.SendResume());
			// The connection returns only after resume, so the change must go out when the network
			// comes back.
			await s.Online(true);
			await s.WaitUntil(async () => (await s.Profile()).Value<bool>("IsEmailNotificationsEnabled") == false);
		}

		[Fact]
		public async Task a_setting_saved_on_a_stale_profile_meets_the_newer_row_and_the_server_copy_is_kept()
		{
			await using var s = await S.StartAsync();
			var settings = await s.OpenSettings();
			// Max renames himself on another device meanwhile.
			await s.Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + s.UserId, s.Token, new JObject { ["FirstName"] = "Maximilian" });

			await s.Choose(settings, QuaveroRes.EmailNotifications);
			await s.WaitUntil(async () => (await s.Resolve<IUserProfileRepository>().Get(s.UserId, false)).FirstName == "Maximilian");
			var row = await s.Profile();
			// The newer row wins: the rename stays and the switch change from the stale copy is
			// dropped.
			Assert.Equal(("Maximilian", true), ((string)row["FirstName"], (bool)row["IsEmailNotificationsEnabled"]));
		}

		[Fact]
		public async Task a_list_shows_the_local_rows_offline_and_the_backend_rows_once_refreshed_online()
		{
			await using var s = await S.StartAsync();
			var clubs = s.Tab<CityClubsViewModel>();
			await s.WaitFor(() => clubs.Clubs?.Count == 2 ? "" : null);
			// The caching of the start is over (the countries come last).
			await s.WaitUntil(async () => (await s.Resolve<ICountryRepository>().GetAll(c => true, false)).Count() == 2);

			await s.Online(false);
			await s.Insert("Club", new JObject { ["Name"] = "Night Owl", ["CityId"] = London, ["IsActive"] = true, ["IsHidden"] = false, ["WorkingDays"] = 0, ["MinimumAge"] = 18, ["Description"] = "Late bar." });
			await s.Main(() => clubs.Refresh.Execute(null));
			await s.WaitFor(() => clubs.IsRefreshing || clubs.IsBusy ? null : "");
			// Offline, the refresh shows only the two local rows, not the new server row.
			Assert.Equal(2, clubs.Clubs.Count);
			await s.Online(true);
			await s.Main(() => clubs.Refresh.Execute(null));
			await s.WaitFor(() => clubs.Clubs?.FirstOrDefault(c => c.Name == "Night Owl"));
		}

		[Fact]
		public async Task a_chat_message_written_offline_is_uploaded_when_the_app_goes_to_sleep()
		{
			await using var s = await S.StartAsync();
			await s.Online(false);
			await s.Resolve<IChatMessageRepository>().InsertAsync(new ChatMessage { ChatRoomId = s.UserId, FromUserId = s.UserId, Message = "See you there" });
			await s.Online(true);
			// Back online, the message still waits; it is uploaded at sleep.
			Assert.Empty(await s.Rows("ChatMessage"));

			await s.Main(() => s.App.SendSleep());
			await s.WaitUntil(async () => (await s.Rows("ChatMessage")).Any(m => (string)m["ChatRoomId"] == s.UserId));
		}

		[Fact]
		public async Task images_are_loaded_again_once_the_image_cache_is_invalidated_and_page_views_and_errors_are_reported()
		{
			// Created before the start so no trace line of it is missed.
			using var trace = new TraceLines();
			await using var s = await S.StartAsync();
			var file = Path.Combine(s.DataDir, "avatar.png");
			File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
			Assert.True(await s.ImageLoads(file));
			File.Delete(file);
			// The deleted file still loads, from the memory cache.
			Assert.True(await s.ImageLoads(file));
			s.Resolve<ICachedImageService>().InvalidateMemoryCache();
			// Once the cache is invalidated the deleted file fails to load.
			Assert.False(await s.ImageLoads(file));

			await s.Tap("About");
			await s.Shown<AboutViewModel>();
			await s.WaitFor(() => trace.Find("Analytics.TrackEvent Nav to About"));
			// The backend goes away: the refresh's read of the profile fails and is reported with its repository.
			await s.Backend.Server.StopAsync();
			await s.Main(() => s.Drawer.Refresh.Execute(null));
			var report = await s.WaitFor(() => trace.Find("Repository=UserProfileRepository"));
			Assert.Contains("HttpRequestException", report);
		}

		[Fact]
		public async Task the_link_the_app_was_opened_with_is_kept_and_the_clubs_shown_are_registered_as_app_links()
		{
			await using var s = await S.StartAsync(openUrl: "clubbable://club/the-vault");
			// The URL given at launch is kept on the app as it was passed.
			Assert.Equal("clubbable://club/the-vault", s.App.OpenUrl);
			// The dictionary is read under a lock on itself; the club's link is its city and name
			// with "+" for spaces.
			var link = await s.WaitFor(() => { lock (HostAppLinks.Links) return HostAppLinks.Links.Values.FirstOrDefault(l => l.AppLinkUri.OriginalString == "http://www.venuely.example/London/The+Vault"); });
			Assert.Equal("The Vault", link.Title);
		}

		/// <summary>The app started for Max, as a stored session leaves it, in the mode given, with his profile as given.</summary>
		sealed class S : AppSession
		{
			bool _connectivitySet;
			string _openUrl;

			public static async Task<S> StartAsync(UserType? type = null, AppMode mode = AppMode.GuestMode, JObject profile = null, string openUrl = null, Func<S, Task> seed = null)
			{
				// Each session gets its own backend, so tests share no server rows.
				var s = new S { Backend = await BackendFixture.StartAsync(), _openUrl = openUrl };
				var london = (await s.Backend.SendAsync(HttpMethod.Get, "/tables/City/" + London, null)).Body;
				var row = new JObject { ["FirstName"] = "Max", ["Email"] = "max@example.com", ["PhoneNumber"] = "+447911123456",
					["CityId"] = London, ["IsPushNotificationsEnabled"] = true, ["IsNewGroupNotificationsEnabled"] = true, ["IsEmailNotificationsEnabled"] = true };
				// A new account is a Guest; an admin changes its type.
				if (type != null)
					row["UserType"] = (int)type;
				// Given properties override the defaults, a null included.
				foreach (var property in profile?.Properties() ?? Enumerable.Empty<JProperty>())
					row[property.Name] = property.Value;
				s.UserId = await s.NewUser("max@example.com", row);
				if (seed != null)
					await seed(s);

				// The current city is stored so the app starts in London without asking.
				s.Store(AppSettings.CurrentCity, london);
				await s.StoreLogin(s.UserId, mode);
				// A new process: no feedback was sent a moment ago.
				typeof(SendFeedbackViewModel).GetField("_lastFeedbackDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.MinValue);
				await s.Restart();
				return s;
			}

			/// <summary>
			/// A restart reuses the launch URL, so it starts as the first launch did.
			/// </summary>
			public Task Restart() => StartApp(openUrl: _openUrl);

			/// <summary>The phone loses its connection (false) or finds it again (true).</summary>
			public Task Online(bool connected)
			{
				// Remembered so that disposal undoes the override only when a test set one.
				_connectivitySet = true;
				return Main(() => ((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(connected));
			}

			/// <summary>The drawer's entry of that name tapped.</summary>
			public Task Tap(string name) => Main(() =>
			{
				var drawer = Drawer;
				// Single fails the test if the entry is missing or appears twice.
				drawer.SelectedMenuItem = drawer.MenuItems.Single(i => i.DisplayName == name);
			});

			public async Task<SettingsViewModel> OpenSettings()
			{
				await Tap("Settings");
				return await Shown<SettingsViewModel>();
			}

			/// <summary>
			/// The settings entries come in groups; they are flattened to find one by name.
			/// </summary>
			public static DrawerMenuItem Entry(SettingsViewModel settings, string name) => settings.MenuItems.SelectMany(g => g).Single(i => i.DisplayName == name);

			/// <summary>The settings entry of that name tapped (a switch flips).</summary>
			public Task Choose(SettingsViewModel settings, string name) => Main(() => settings.SelectedMenuItem = Entry(settings, name));

			/// <summary>Whether an image view shows the file (from the image caches once it was shown).</summary>
			public async Task<bool> ImageLoads(string file)
			{
				var loaded = new TaskCompletionSource<bool>();
				await Main(() =>
				{
					// Memory cache only, and no retries, so a missing file reports an error at
					// once.
					var image = new CachedImage { CacheType = CacheType.Memory, RetryCount = 0 };
					image.Success += (sender, e) => loaded.TrySetResult(true);
					image.Error += (sender, e) => loaded.TrySetResult(false);
					image.Source = ImageSource.FromFile(file);
				});
				// The first of success or error settles the result; there is no timeout.
				return await loaded.Task;
			}

			/// <summary>
			/// The navigation stack is read on the main thread.
			/// </summary>
			public Task<string> Stack() => Device.InvokeOnMainThreadAsync(() => HostApp.DescribeNavigationStack(App));

			public Task<JObject> Profile() => Row("UserProfile", UserId);

			public Task Patch(JObject changes) => Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + UserId, Token, changes);

			public override async ValueTask DisposeAsync()
			{
				if (_connectivitySet)
					((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(null);
				await base.DisposeAsync();
			}
		}
	}
}
