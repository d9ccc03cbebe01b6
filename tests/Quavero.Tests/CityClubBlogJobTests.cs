using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host.Platform;
using Quavero.Host.Services;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// City and country, clubs, club nights, the blog and the media galleries,
	// in the app started as the host starts it against the seed: London (The Vault, Skyline Terrace) and Paris.
	public class CityClubBlogJobTests
	{
		/// <summary>
		/// The seeded London city's id, and The Vault's club id.
		/// </summary>
		const string London = "e0b2cf28fd6b44dfb0a2acbc4beb6e65", Vault = "c1a0000000000000000000000000london";

		[Fact]
		public async Task the_first_start_picks_a_city_then_the_guest_app_opens_with_its_clubs_cached()
		{
			// No stored city, so the first start shows the city picker.
			await using var s = await Session.StartAsync(city: false);
			var pick = await s.Shown<InitialCitySelectionViewModel>();
			// Waits for both seed cities and for the refresh to end, so the filter below works on
			// the full list.
			var cities = await s.WaitFor(() => pick.Cities?.Count == 2 && !pick.IsRefreshing ? pick.Cities.ToList() : null);
			Assert.Equal(new[] { "London", "Paris" }, cities.Select(c => c.Name));

			// Typing filters the list.
			await s.Main(() => pick.SearchTermLocal = "Berlin");
			// "Berlin" matches no seed city.
			Assert.True(pick.ShowEmptyView);
			await s.Main(() => pick.SearchTermLocal = "Lon");
			Assert.Equal(new[] { "London" }, pick.Cities.Select(c => c.Name));
			await s.Main(() => pick.ItemTapped.Execute(cities[0]));

			await s.Shown<NonLoggedGuestMainViewModel>();
			Assert.Equal(London, s.App.CurrentCity.Id);
			var clubs = s.App.Container.Resolve<IClubRepository>();
			// Polled: the clubs land in the local repository after the main page shows.
			await s.WaitUntil(async () => (await clubs.GetAll(c => c.CityId == London)).Count() == 2);
		}

		[Fact]
		public async Task whats_on_and_the_clubs_tab_show_the_city_and_follow_the_city_picked_in_the_toolbar()
		{
			await using var s = await Session.StartAsync();
			var whatsOn = s.Tab<WhatsOnViewModel>();
			var nights = await s.WaitFor(() => whatsOn.GroupedClubListings?.Count == 3 ? whatsOn.GroupedClubListings : null);
			Assert.Equal(new[] { "Friday Night at The Vault", "Sunset on the Terrace", "Saturday Sessions" }, nights.SelectMany(n => n).Select(n => n.Title));
			var clubs = s.Tab<CityClubsViewModel>();
			await s.WaitFor(() => clubs.Clubs?.Count == 2 ? clubs.Clubs : null);
			// Sorted by name: "Skyline Terrace" comes before "The Vault".
			Assert.Equal(new[] { "Skyline Terrace", "The Vault" }, clubs.Clubs.Select(c => c.Name));

			// The clubs tab's picker left without a pick keeps the city.
			await s.Main(() => clubs.SelectCity.Execute(null));
			await s.Shown<CitySearchViewModel>();
			await s.Main(() => s.Navigation.PopAsync());
			// WaitFor needs a non-null value: "" once the picker has gone.
			await s.WaitFor(() => s.Navigation.CurrentViewModel is CitySearchViewModel ? null : "");
			Assert.Equal(London, (await s.Main(() => s.App.CurrentCity))?.Id);

			await s.Main(() => whatsOn.SelectCity.Execute(null));
			var search = await s.Shown<CitySearchViewModel>();
			await s.WaitFor(() => search.Cities?.Count == 2 ? "" : null);
			// A non-matching term followed by a shorter one, so the list has to widen again.
			await s.Main(() => { search.SearchTermLocal = "Parx"; search.SearchTermLocal = "Par"; });
			var paris = await s.WaitFor(() => search.Cities?.FirstOrDefault(c => c.Name == "Paris"));
			await s.Main(() => search.ItemTapped.Execute(paris));

			await s.WaitFor(() => whatsOn.GroupedClubListings?.SelectMany(n => n).SingleOrDefault(n => n.Title == "Nuit du Cercle"));
			await s.WaitFor(() => clubs.Clubs?.SingleOrDefault(c => c.Name == "Le Cercle"));
			// The city is stored as City JSON under the CurrentCity key.
			Assert.Equal("P", JsonConvert.DeserializeObject<City>(Preferences.Get(AppSettings.CurrentCity.ToString(), null)).Id);
		}

		[Fact]
		public async Task a_guest_who_has_not_signed_in_votes_for_a_missing_city_and_is_offered_a_listed_one_instead()
		{
			await using var s = await Session.StartAsync();
			var vote = await s.VoteForCity();
			await s.Main(() => vote.SendCommand.Execute(null));
			// An empty text is refused before anything is sent.
			Assert.Equal(QuaveroRes.SendFeedbackNonEmpty, await s.Said());
			await s.Main(() => { vote.FeedbackText = "Paris please"; vote.SendCommand.Execute(null); });
			// Naming a listed city suggests it and switches to it, with no Feedback row written.
			Assert.Equal(string.Format(QuaveroRes.SuggestExistingCity, "Paris"), await s.Said());
			await s.WaitFor(() => s.App.CurrentCity.Id == "P" ? "" : null);
			await s.WaitFor(() => s.Tab<CityClubsViewModel>().Clubs?.SingleOrDefault(c => c.Name == "Le Cercle"));

			vote = await s.VoteForCity();
			await s.Main(() => { vote.FeedbackText = "Please add Berlin"; vote.SendCommand.Execute(null); });
			// Only the vote for a city that is not listed writes a Feedback row.
			await s.WaitUntil(() => Task.FromResult(s.Backend.Server.Records("Feedback").Any()));
			var feedback = s.Backend.Server.Records("Feedback").Single();
			Assert.Equal(("Please add Berlin", nameof(FeedbackType.VoteForCity)), ((string)feedback["Feedback"], (string)feedback["FeedbackType"]));
		}

		[Fact]
		public async Task a_promoter_makes_the_city_shown_his_clubbing_city()
		{
			await using var s = await Session.StartAsync(user: UserType.Promoter);
			// Promoters get UnseenGroupsViewModel among the tabs, not What's on.
			var unseen = await s.WaitFor(() => s.Tabs.OfType<UnseenGroupsViewModel>().FirstOrDefault());
			await s.Main(() => unseen.SelectCity.Execute(null));
			var search = await s.Shown<CitySearchViewModel>();
			var paris = await s.WaitFor(() => search.Cities?.FirstOrDefault(c => c.Name == "Paris"));
			await s.Main(() => search.ItemTapped.Execute(paris));

			await s.WaitFor(() => unseen.IsSetClubbingCityVisible ? "" : null);
			await s.Main(() => unseen.SetClubbingCityCommand.Execute(null));
			// The clubbing city is saved on the user's UserProfile row.
			await s.WaitUntil(async () => (string)(await s.Row("UserProfile", s.UserId))["CityId"] == "P");
			Assert.False(unseen.IsSetClubbingCityVisible);
		}

		[Fact]
		public async Task a_phone_contact_gets_the_country_code_picked_and_a_wrong_code_is_refused()
		{
			await using var s = await Session.StartAsync(user: UserType.GeneralUser);
			// Begin starts the navigation. Its result is awaited only after Save.
			var result = await s.Begin(() => s.Navigation.NavigateToAddEditModel<SelectCountryCodeViewModel, PhoneContactFriendship>(new PhoneContactFriendship()));
			var codes = await s.Shown<SelectCountryCodeViewModel>();
			await s.Main(() => { codes.CountryCode = "abc"; codes.Save.Execute(null); });
			Assert.Equal("Please input correct country code!", await s.Said());

			await s.Main(() => codes.PickCountry.Execute(null));
			var countries = await s.Shown<CountrySearchViewModel>();
			var france = await s.WaitFor(() => countries.Countries?.FirstOrDefault(c => c.Name == "France"));
			await s.Main(() => countries.ItemTapped.Execute(france));
			// Picking France fills in its telephone code.
			await s.WaitFor(() => codes.CountryCode == "+33" ? "" : null);
			await s.Main(() => codes.Save.Execute(null));

			var saved = await result;
			Assert.Equal((AddEditResultStatus.Saved, "France", "+33"), (saved.Status, saved.Model.Country.Name, saved.Model.Country.TelephoneCode));
		}

		[Fact]
		public async Task a_club_shows_its_schedule_nights_and_gallery_and_a_photo_opens_zoomed_for_a_guest_signed_out()
		{
			await using var s = await Session.StartAsync();
			var club = await s.OpenClub("The Vault");
			await s.WaitFor(() => club.ClubListings?.Count == 2 ? "" : null);
			Assert.Equal(new[] { "Friday Night at The Vault", "Saturday Sessions" }, club.ClubListings.Select(l => l.Title));
			Assert.Equal(new[] { DayOfWeek.Friday, DayOfWeek.Saturday }, club.ClubSchedules.Select(x => x.DayOfWeek));
			Assert.True(club.HasMedia);

			await s.Main(() => club.OpenGallery.Execute(club.Model.Medias[0]));
			var gallery = await s.Shown<MediaGalleryViewModel>();
			Assert.Equal("https://media-storage.example/medias/the-vault-bar.jpg", gallery.Medias.Single().ImageUrl);
			await s.Main(() => gallery.TapCommand.Execute(gallery.Medias[0]));
			Assert.Equal("https://media-storage.example/medias/the-vault-bar.jpg", (await s.Shown<PhotoDetailViewModel>()).ImageUrl);
		}

		[Fact]
		public async Task the_club_address_is_geocoded_onto_the_map_and_opened_in_the_maps_app()
		{
			await using var s = await Session.StartAsync();
			var club = await s.OpenClub("Skyline Terrace");
			await s.Main(() => club.ShowAddressOnMap.Execute(null));
			var map = await s.Shown<MapFullscreenViewModel>();
			var pin = await s.WaitFor(() => map.Pin);
			Assert.Equal((51.5079, -0.0877, "Skyline Terrace"), (pin.Position.Latitude, pin.Position.Longitude, pin.Label));

			await s.Main(() => map.OpenInMaps.Execute(null));
			await s.WaitFor(() => ((HostPlatformServices)Device.PlatformServices).LastOpenedUri);
			// Both q and center hold the pin's coordinates, with zoom 17.
			Assert.Equal("http://maps.google.com/maps?q=51.5079,-0.0877&center=51.5079,-0.0877&z=17", ((HostPlatformServices)Device.PlatformServices).LastOpenedUri.OriginalString);
		}

		[Fact]
		public async Task a_club_gets_its_working_days_and_a_price_and_a_blank_name_is_refused()
		{
			await using var s = await Session.StartAsync(user: UserType.Admin);
			var club = await s.OpenClub("The Vault");
			// CanEditClub is set directly before the edit command runs.
			await s.Main(() => { club.CanEditClub = true; club.EditClub.Execute(null); });
			var edit = await s.Shown<AddEditClubViewModel>();
			// A name of only whitespace counts as blank.
			await s.Main(() => { edit.Model.Name = " "; edit.Save.Execute(null); });
			Assert.Equal(QuaveroRes.VenueNameRequired, await s.Said());

			await s.Main(() => edit.GoToCitySelect.Execute(null));
			var search = await s.Shown<CitySearchViewModel>();
			var london = await s.WaitFor(() => search.Cities?.FirstOrDefault(c => c.Name == "London"));
			await s.Main(() => search.ItemTapped.Execute(london));
			await s.Shown<AddEditClubViewModel>();
			await s.Main(() =>
			{
				edit.Model.Name = "The Vault";
				// A single working day is stored by its name: "Friday".
				edit.SelectedWorkingDate = edit.WorkingDays.Single(d => d.Item == ClubDays.Friday);
				edit.AddPrice.Execute(null);
				// AddPrice appends the new row, so it is the last one.
				edit.Prices.Last().Price = 12;
				edit.Save.Execute(null);
			});
			await s.WaitUntil(async () => (string)(await s.Row("Club", Vault))["WorkingDays"] == nameof(ClubDays.Friday));
			await s.WaitUntil(async () => (await s.Rows("ClubPrice")).Any(p => (string)p["LocationId"] == Vault && (decimal)p["Price"] == 12));
		}

		[Fact]
		public async Task a_club_is_searched_and_a_venue_added_while_picking_one_and_a_nameless_venue_is_refused()
		{
			await using var s = await Session.StartAsync(user: UserType.Promoter);
			var picked = await s.Begin(() => s.Navigation.NavigateToSingleSelection<ClubSearchViewModel, Club>());
			var search = await s.Shown<ClubSearchViewModel>();
			await s.WaitFor(() => search.Items?.Count == 2 ? "" : null);
			Assert.Equal(new[] { "Skyline Terrace", "The Vault" }, search.Items.Select(c => c.Name));
			await s.Main(() => { search.SearchTerm = "zzz"; search.Search.Execute(null); });
			// "zzz" matches no club, so the list goes empty.
			await s.WaitFor(() => search.Items.Count == 0 ? "" : null);
			await s.Main(() => { search.SearchTerm = "sky"; search.Search.Execute(null); });
			await s.WaitFor(() => search.Items.SingleOrDefault(c => c.Name == "Skyline Terrace"));

			await s.Main(() => search.NewClub.Execute(null));
			var venue = await s.Shown<AddEditVenueViewModel>();
			Assert.True(venue.IsNew);
			await s.Main(() => venue.Save.Execute(null));
			Assert.Equal(QuaveroRes.VenueNameRequired, await s.Said());
			await s.Main(() => { venue.Model.Name = "Night Owl"; venue.Model.Address = "5 Sample Lane, London"; venue.Save.Execute(null); });

			var club = await picked;
			Assert.Equal("Night Owl", club.Name);
			// A new venue takes the current city, London. Row can be null until the club syncs,
			// hence ?.
			await s.WaitUntil(async () => (string)(await s.Row("Club", club.Id))?["CityId"] == London);
		}

		[Fact]
		public async Task several_clubs_of_the_city_are_picked_and_a_club_picked_before_is_let_go()
		{
			await using var s = await Session.StartAsync();
			var skyline = (await s.Rows("Club")).Single(c => (string)c["Name"] == "Skyline Terrace").ToObject<Club>();
			var picked = await s.Begin(() => s.Navigation.NavigateToMultiSelection<ClubMultiSelectionViewModel, Club>(new MultipleSelectionOptions<Club> { InitialSelection = new[] { skyline } }));
			var clubs = await s.Shown<ClubMultiSelectionViewModel>();
			// Waits until loading ends, so the initial selection is applied.
			var vault = await s.WaitFor(() => clubs.IsBusy ? null : clubs.SelectableItems.FirstOrDefault(c => c.Item.Name == "The Vault"));
			Assert.Equal(new[] { ("Skyline Terrace", true), ("The Vault", false) }, clubs.SelectableItems.Select(c => (c.Item.Name, c.Selected)));
			// The Vault is selected, and tapping Skyline Terrace, selected at the start, lets it
			// go.
			await s.Main(() => { clubs.SelectableSelectedItem = vault; clubs.SelectableSelectedItem = clubs.SelectableItems[0]; clubs.Done.Execute(null); });

			var result = await picked;
			Assert.Equal((MultipleSelectionResultStatus.Done, Vault, skyline.Id), (result.Status, result.SelectedItems.Single().Id, result.DeselectedItems.Single().Id));
		}

		[Fact]
		public async Task a_night_shows_its_club_and_table_prices_and_asking_for_the_guest_list_starts_a_group()
		{
			await using var s = await Session.StartAsync(user: UserType.GeneralUser);
			var night = await s.OpenNight("Friday Night at The Vault");
			var price = await s.WaitFor(() => night.TablePrices?.SingleOrDefault());
			await s.WaitFor(() => night.HasGPS ? "" : null);
			Assert.Equal(("Booth for six", 300m, "The Vault"), (price.Title, price.Price, night.Model.Location.Name));

			await s.Main(() => night.SetBookingType.Execute("GuestList"));
			var who = await s.Shown<GroupWhoViewModel>();
			Assert.Equal((BookingType.GuestList, night.Model.Id), (who.Model.BookingType, who.Model.RequestedListings.Single().ClubListingId));
			await s.WaitUntil(async () => (await s.Rows("ClubRequest")).Any(r => (string)r["ClubListingId"] == night.Model.Id));
		}

		[Fact]
		public async Task the_offers_list_shows_the_nights()
		{
			await using var s = await Session.StartAsync();
			await s.Main(() => s.Navigation.NavigateToAsync<OffersViewModel>());
			var offers = await s.Shown<OffersViewModel>();
			await s.Main(() => offers.Refresh.Execute(null));
			// At least the three seeded nights.
			await s.WaitFor(() => offers.Items?.Count >= 3 ? "" : null);
		}

		[Fact]
		public async Task a_girl_joins_a_boys_table_from_also_going_out_with_a_guest_list_made_on_the_way_which_he_sees_there()
		{
			await using var s = await Session.StartAsync();
			var bob = await s.Person("bob@example.com", "Bob", Gender.Male);
			var dana = await s.Person("dana@example.com", "Dana", Gender.Female);

			// Bob, with no other group going out in London, has no Also going out bar; he books a table at The Vault's night
			// with the wizard, open to requests: the group is stored before the (declined) payment.
			await s.SignIn(bob);
			// Bob's own group doesn't count: with no other group out in London, the bar stays
			// hidden.
			Assert.False((await s.AlsoGoingOutLabel()).IsVisible);
			var how = await s.StartWizard(s.Tab<WhatsOnViewModel>().NewGroup);
			await s.Main(() => how.SetTableBookingType.Execute(null));
			await s.Main(async () => (await s.Shown<WantToReceiveRequestsViewModel>()).SetAnswerCommand.Execute(QuaveroRes.Yes));
			var where = await s.Shown<GroupWhereViewModel>();
			var night = await s.VaultNight(where);
			await s.Main(() => where.SelectableSelectedItem = night);
			var table = await s.Shown<GroupSelectTableViewModel>();
			var booth = await s.WaitFor(() => table.TablePrices?.FirstOrDefault());
			await s.Main(() => table.SelectTableCommand.Execute(booth));
			await s.GoAlone();
			await s.Main(async () => (await s.Shown<GroupEmailViewModel>()).NextCommand.Execute(null));
			var phone = await s.Shown<GroupPhoneNumberViewModel>();
			// The +44 entry is picked by its index in the list of calling codes.
			await s.Main(() => { phone.SupportedCallingCodeSelectedIndex = phone.SupportedCallingCodes.IndexOf("+44"); phone.PhoneNumberWithoutCode = "07700 900123"; phone.NextCommand.Execute(null); });
			await s.Main(async () => (await s.Shown<GroupPayForTableViewModel>()).PayNowCommand.Execute(null));
			// The group row is written before the payment, which is declined.
			var bobs = await s.WaitFor(async () => await s.FindRowOrNull("Group", g => (string)g["AdminId"] == bob));

			// Dana: Bob's table is going out too; its gallery shows him, a photo opens.
			await s.SignIn(dana);
			var bar = await s.WaitFor(() => s.Tab<WhatsOnViewModel>().AlsoGoingOutMedias?.SingleOrDefault());
			Assert.Equal(bob, bar.UserProfileId);
			Assert.NotNull(await s.Backend.Served(bar.Url));
			var gallery = await s.AlsoGoingOut((string)bobs["id"]);
			Assert.Equal("Bob", gallery.GroupedMedia.Single().UserProfile.FirstName);
			await s.Main(() => gallery.TapCommand.Execute(gallery.Medias[0][0]));
			await s.Shown<PhotoDetailViewModel>();
			await s.Main(() => s.Navigation.PopAsync());

			// Join: without a guest list that night she makes one with the wizard, and is back on the gallery, her request sent once.
			await s.Main(() => gallery.ToolbarItems.Single(x => x.Text == QuaveroRes.Join).Command.Execute(null));
			await s.Main(async () => (await s.Shown<NoGuestListViewModel>()).RequestGuestListCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupConfirmationDateViewModel>()).NextCommand.Execute(null));
			where = await s.Shown<GroupWhereViewModel>();
			night = await s.VaultNight(where);
			await s.Main(() => { where.ClubListingMultiSelectionViewModel.SelectableSelectedItem = night; where.NextCommand.Execute(null); });
			await s.GoAlone();
			await s.Main(async () => (await s.Shown<GroupWarningViewModel>()).Save.Execute(null));
			var request = string.Format(QuaveroRes.SomeoneAskedToJoinGroup, "Dana");
			await s.WaitFor(async () => await s.FindRowOrNull("ChatMessage", m => (string)m["Message"] == request));
			// AttachmentType is stored as an int here.
			var photo = await s.FindRow("ChatMessage", m => (string)m["ChatRoomId"] == (string)bobs["id"] && (int)m["AttachmentType"] == (int)ChatAttachmentType.Photo);
			Assert.NotNull(await s.Backend.Served((string)photo["AttachmentLink"]));
			// The same gallery instance, not a new one: the wizard returns to the page it started
			// from.
			Assert.Same(gallery, await s.Main(() => s.Navigation.CurrentViewModel));
			// A single request row: it is sent once.
			Assert.Single(await s.Rows("ChatMessage"), m => (string)m["Message"] == request && (string)m["ChatRoomId"] == (string)bobs["id"]);
			var danas = Assert.Single(await s.Rows("Group"), g => (string)g["AdminId"] == dana);

			// Bob: Dana's guest list is going out too.
			await s.SignIn(bob);
			await s.AlsoGoingOut((string)danas["id"]);
		}

		[Fact]
		public async Task the_blog_lists_posts_by_category_opens_one_and_the_drawer_opens_make_money()
		{
			await using var s = await Session.StartAsync(user: UserType.GeneralUser);
			await s.Main(() => s.Drawer.GotoBlog.Execute(null));
			var blog = await s.Shown<BlogViewModel>();
			// A category is picked once the list has loaded: a refresh asked for while one runs is dropped.
			var post = await s.WaitFor(() => blog.IsBusy ? null : blog.Items?.SingleOrDefault());
			Assert.Equal("Welcome to the new season", post.Title);
			await s.Main(() => blog.SelectPromoterCommand.Execute(null));
			// The Promoter category has no posts.
			await s.WaitFor(() => blog.Items?.Count == 0 && !blog.HasItems && !blog.IsBusy ? "" : null);
			await s.Main(() => blog.SelectJobsCommand.Execute(null));
			await s.WaitFor(() => blog.Items?.SingleOrDefault(p => p.Title == "Make money"));

			await s.Main(() => blog.ItemTapped.Execute(post));
			var details = await s.Shown<BlogDetailsViewModel>();
			await s.Main(() => details.OpenFullImage.Execute(null));
			Assert.Equal(post.ImageUrl, (await s.Shown<MediaGalleryViewModel>()).Medias.Single().ImageUrl);

			await s.Main(() => s.Drawer.MakeMoney.Execute(null));
			// Make money opens the blog post with that title.
			await s.WaitFor(() => (s.Navigation.CurrentViewModel as BlogDetailsViewModel)?.Model.Title == "Make money" ? "" : null);
		}

		sealed class Session : AppSession
		{
			/// <summary>The app started in London (or on a new install), as a guest or signed in as a user of that type.</summary>
			public static async Task<Session> StartAsync(bool city = true, UserType? user = null, Gender gender = Gender.Female)
			{
				var s = new Session { Backend = await BackendFixture.StartAsync() };
				// The city comes from the backend's City table, stored as the app would store it.
				if (city)
					s.Store(AppSettings.CurrentCity, (await s.Backend.SendAsync(HttpMethod.Get, "/tables/City/" + London, null)).Body);
				if (user != null)
				{
					s.UserId = await s.Person("me@example.com", "Max", gender, user.Value);
					// Promoters start in promoter mode, everyone else in guest mode.
					await s.StoreLogin(s.UserId, user == UserType.Promoter ? AppMode.PromoterMode : AppMode.GuestMode);
				}
				await s.StartApp();
				return s;
			}

			/// <summary>
			/// Every person lives in London and has push notifications on.
			/// </summary>
			public async Task<string> Person(string email, string first, Gender gender, UserType type = UserType.GeneralUser) => await NewUser(email, new JObject
			{
				["FirstName"] = first, ["Email"] = email, ["Gender"] = (int)gender, ["UserType"] = (int)type, ["CityId"] = London,
				["IsPushNotificationsEnabled"] = true
			});

			/// <summary>From the wizard's who: nobody invited, going out alone, with a date of birth and a photo from the gallery.</summary>
			public async Task GoAlone()
			{
				await Main(async () => (await Shown<GroupWhoViewModel>()).NextCommand.Execute(null));
				await Main(async () => (await Shown<GroupAppContactsViewModel>()).NextCommand.Execute(null));
				await Main(async () => (await Shown<GroupConfirmationViewModel>()).NextCommand.Execute(null));
				await Main(async () => (await Shown<GroupWithoutInvitationViewModel>()).OnlyMeGettingOutCommand.Execute(null));
				var dateOfBirth = await Shown<GroupDateOfBirthViewModel>();
				// A fixed date of birth from 1995.
				await Main(() => { dateOfBirth.SelectedDate = new DateTime(1995, 3, 2); dateOfBirth.NextCommand.Execute(null); });
				var photo = await Shown<GroupPhotoViewModel>();
				// The picked file and the Gallery answer are set before the command, which asks
				// where the photo comes from.
				MediaPickerService.PicturePath = Picture();
				Choose(QuaveroRes.Gallery);
				await Main(() => photo.ChangeProfilePicture.Execute(null));
				// Waits until the upload ends and the profile has a picture.
				await WaitFor(() => photo.IsUploadingPicture || App.CurrentUser.Profile.CountProfilePictures == 0 ? null : "");
				await Main(() => photo.NextCommand.Execute(null));
			}

			/// <summary>What's on's "Also going out" label, once What's on has refreshed.</summary>
			public async Task<Label> AlsoGoingOutLabel()
			{
				var whatsOn = Tab<WhatsOnViewModel>();
				// The label is read once What's on has finished loading and has items.
				await WaitFor(() => whatsOn.IsBusy || whatsOn.IsRefreshing || !whatsOn.HasItems ? null : "");
				return await Main(() => MainTabs.Children
					.Single(p => p.BindingContext == whatsOn).Descendants().OfType<Label>().Single(l => l.Text == QuaveroRes.AlsoGoingOut));
			}

			/// <summary>From What's on, the other groups going out that night: the bar's label tapped once shown, this group listed and tapped, its gallery shown.</summary>
			public async Task<MediaGallery2DViewModel> AlsoGoingOut(string groupId)
			{
				var label = await AlsoGoingOutLabel();
				await WaitFor(() => label.IsVisible ? "" : null);
				// The bar opens through its tap gesture, which is sent directly.
				await Main(() => label.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(label));
				var others = await Shown<GuestNewGroupsViewModel>();
				var item = await WaitFor(() => others.Groups?.SelectMany(g => g).FirstOrDefault(x => x.Group.Id == groupId));
				await Main(() => others.ShowGroup.Execute(item));
				return await Shown<MediaGallery2DViewModel>();
			}

			/// <summary>From the city picker of What's on, the vote for a missing city.</summary>
			public async Task<SendFeedbackViewModel> VoteForCity()
			{
				await Main(() => Tab<WhatsOnViewModel>().SelectCity.Execute(null));
				var search = await Shown<CitySearchViewModel>();
				await Main(() => search.VoteForCity.Execute(null));
				return await Shown<SendFeedbackViewModel>();
			}

			/// <summary>From the clubs tab, the club's row tapped.</summary>
			public async Task<ClubDetailsViewModel> OpenClub(string name)
			{
				var clubs = Tab<CityClubsViewModel>();
				var club = await WaitFor(() => clubs.Clubs?.FirstOrDefault(c => c.Name == name));
				await Main(() => clubs.SelectedItem = club);
				var details = await Shown<ClubDetailsViewModel>();
				// Waits for the schedules, so callers can read them at once.
				await WaitFor(() => details.ClubSchedules);
				return details;
			}

			/// <summary>From What's on, the night's row tapped.</summary>
			public async Task<ClubListingDetailsViewModel> OpenNight(string title)
			{
				var whatsOn = Tab<WhatsOnViewModel>();
				var night = await WaitFor(() => whatsOn.GroupedClubListings?.SelectMany(n => n).FirstOrDefault(n => n.Title == title));
				await Main(() => whatsOn.SelectedItem = night);
				return await Shown<ClubListingDetailsViewModel>();
			}
		}
	}
}
