using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.Views;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Quavero.Tests
{
	// Offers and promoter events in the app started as the host starts it against one backend:
	// Ann, a guest in London, makes a guest list for The Vault's night with the group wizard, Bob, her contact on the
	// app, invited; Pat is a promoter there. Each side signs in on its own data folder.
	public class OfferEventJobTests
	{
		[Fact]
		public async Task the_wizards_group_is_on_the_new_tab_with_its_true_counts_and_after_an_offer_on_the_seen_tab()
		{
			await using var s = await Session.StartAsync();

			// Pat: Ann's group in the new tab, opened with its two members and one requested night, offered a
			// guest list at The Vault for a girl and a boy.
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var (group, _) = await s.PatOffers(Session.Vault);
			Assert.Equal((2, 1), await s.Main(() => (group.InvitationsMedias.Count, group.Model.CurrentRequestedListing.Count)));
			var city = s.App.CurrentCity;
			Assert.Contains(string.Format(QuaveroRes.MakeOffer_GuestListInvoiceConfirmation, city.CostGirl + city.CostBoy, city.CostGirl, city.CostBoy, "£"), s.Shown());

			// The group is then in the seen tab.
			var seen = s.Tab<SeenGroupsViewModel>();
			await s.Main(() => seen.Refresh.Execute(null));
			await s.WaitFor(() => seen.Groups.SelectMany(g => g).FirstOrDefault(g => g.Group.Id == s.Group));
		}

		[Fact]
		public async Task the_guest_votes_for_the_offer_accepts_it_skips_it_accepts_it_again_and_skips_it_with_a_reason()
		{
			await using var s = await Session.StartAsync();
			using var errors = new ErrorLines();
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var (_, offer) = await s.PatOffers(Session.Vault);

			// Ann: her group's offers by promoter, Pat's offer, voted for in the group's chat, accepted.
			await s.SignIn(s.Ann, AppMode.GuestMode);
			var details = await s.OpenMyGroup();
			var detail = await s.OpenOffer(details);
			// Pat's default guest list: free entry for girls, a price for boys.
			Assert.Equal(("The Vault", QuaveroRes.EntryPriceForBoys, QuaveroRes.IsFreeEntryForGirls), (detail.Club.Name, detail.OfferEntry.EntryPriceLabel, detail.OfferEntry.FreeEntryLabel));
			// The Vote button, shown as Ann and Bob are both on the app, tapped.
			await s.Main(() =>
			{
				var vote = ((NavigationPage)((FlyoutPage)s.App.MainPage).Detail).CurrentPage.Descendants().OfType<BorderedButton>().Single(b => b.Text == QuaveroRes.Vote);
				Assert.True(vote.IsVisible);
				vote.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(vote);
			});
			await s.WaitForRow("ChatMessage", m => (string)m["ChatRoomId"] == s.Group && (string)m["Message"] == string.Format(QuaveroRes.VotedForOfferMsg, "The Vault", "Pat"));
			await s.Accept(detail);

			// Skipped from its details, then accepted again from the group's offers.
			detail = await s.OpenOffer(details);
			await s.Main(() => detail.UnacceptCommand.Execute(null));
			await s.WaitForRow("Offer", o => (string)o["id"] == (string)offer["id"] && !(bool)o["IsAccepted"]);
			await s.Main(() => s.Navigation.PopAsync());
			await s.Accept(await s.OpenOffer(details));

			// Skipped again, with a reason.
			var why = await s.Open<WhySkipOfferViewModel>(await s.Main(() => s.Resolve<IOfferRepository>().Get((string)offer["id"], false)));
			await s.Main(() => why.SelectCommand.Execute("ChangedMyMind"));
			await s.Shown<GroupDetailsViewModel>();
			await s.WaitForRow("Offer", o => (string)o["id"] == (string)offer["id"] && !(bool)o["IsAccepted"]);
			Assert.DoesNotContain("Unhandled exception", errors.ToString());
		}

		[Fact]
		public async Task the_accepted_offer_shows_in_the_promoters_events_with_the_group_and_its_details()
		{
			await using var s = await Session.StartAsync();

			// Pat: his event at The Vault that night, then his offer to Ann's group, which Ann accepts.
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var evnt = await s.CreateEvent();
			var (_, offer) = await s.PatOffers(Session.Vault);
			Assert.Equal((s.Pat, (string)evnt["id"]), ((string)offer["PromoterId"], (string)offer["EventId"]));
			await s.SignIn(s.Ann, AppMode.GuestMode);
			await s.Accept(await s.OpenOffer(await s.OpenMyGroup()));

			// Pat: his events tab shows Ann's group confirmed, with its details and in the event's.
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var events = s.Tab<MyEventsViewModel>();
			await s.Main(() => events.Refresh.Execute(null));
			var row = await s.WaitFor(() => events.GroupedEventItems.SelectMany(g => g).FirstOrDefault(r => r.IsConfirmed));
			Assert.Equal(("Ann", "The Vault", s.Group), (row.AdminFirstName, row.ClubName, row.Offer.GroupId));
			await s.Main(() => events.SelectedEventItem = row);
			var accepted = await s.Shown<EventGroupDetailsViewModel>();
			await s.WaitFor(() => accepted.OfferAccepted);
			var eventDetails = await s.Open<PromoterEventDetailsViewModel>(JsonConvert.DeserializeObject<Event>(evnt.ToString()));
			await s.WaitFor(() => eventDetails.GroupedItems.SelectMany(g => g).FirstOrDefault(g => g.Id == s.Group));
		}

		[Fact]
		public async Task making_an_offer_is_refused_for_each_failed_check_with_its_message()
		{
			await using var s = await Session.StartAsync();
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var group = await s.OpenUnseenGroup();
			var profile = s.App.CurrentUser.Profile;

			profile.IsSuspended = "_Spam";
			await s.Refused(() => group.MakeOffer.Execute(null), string.Format(QuaveroRes.AccountSuspendedToMakeOffer, "Spam"));
			profile.IsSuspended = null;
			profile.IsPushNotificationsEnabled = false;
			s.Answer = message => message != QuaveroRes.RecommendedEnablePushOnPromoter;
			await s.Refused(() => group.MakeOffer.Execute(null), QuaveroRes.RecommendedEnablePushOnPromoter);
			profile.IsPushNotificationsEnabled = true;

			// On the offer page: no club, then an offer at The Vault, which is refused the second time.
			var make = await s.OpenMakeOffer(group);
			await s.Refused(() => make.Save.Execute(null), QuaveroRes.NoClubSelected);
			await s.Main(() => { make.Clubs.Single(c => c.Item.Id == Session.Vault).Selected = true; make.Save.Execute(null); });
			await s.WaitForRow("Offer", o => (string)o["GroupId"] == s.Group);
			make = await s.OpenMakeOffer(group);
			await s.Main(() => make.Clubs.Single(c => c.Item.Id == Session.Vault).Selected = true);
			await s.Refused(() => make.Save.Execute(null), string.Format(QuaveroRes.OfferAlreadyMade, "The Vault"));

			// A quick offer needs the TableBlock balance.
			await s.Insert("Membership", JObject.FromObject(new Membership { Id = Guid.NewGuid().ToString("N"), Type = Membership.TableBlock, Value = "100" }), s.Pat);
			var quick = await s.Open<PromoterMakeOfferViewModel>(new Offer { GroupId = s.Group, Group = make.Model.Group, OfferType = OfferTypes.QuickOffer, PromoterId = s.Pat });
			await s.WaitFor(() => quick.CurrencySymbol);
			await s.Main(() => quick.Clubs.Single(c => c.Item.Id == Session.Vault).Selected = true);
			await s.Refused(() => quick.Save.Execute(null), string.Format(QuaveroRes.NeedAmountToSendOfferToTableGroups, 100m));

			// Unpaid fees: the fee is shown instead of the offer page.
			await s.Insert("Transaction", JObject.FromObject(new Transaction { Id = Guid.NewGuid().ToString("N"), UserId = s.Pat, Amount = 3, TransactionType = TransactionType.Fee, Status = TransactionStatus.Unpaid }), s.Pat);
			await s.Main(() => group.MakeOffer.Execute(null));
			await s.Shown<TransactionDetailViewModel>();
			Assert.Equal(QuaveroRes.OpenFeesAlertBeforeOffer, s.Shown().Last());
		}

		[Fact]
		public async Task accepting_is_refused_to_a_member_on_an_unrequested_club_without_push_and_too_late()
		{
			await using var s = await Session.StartAsync();
			// Pat's event at Skyline Terrace that night, and his offer there.
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			await s.CreateEvent(Session.Skyline);
			var offer = JsonConvert.DeserializeObject<Offer>((await s.PatOffers(Session.Skyline)).Offer.ToString());

			// Bob is invited to Ann's group, but only its organiser accepts.
			await s.SignIn(s.Bob, AppMode.GuestMode);
			var detail = await s.Open<GuestOfferDetailViewModel>(offer);
			await s.WaitFor(() => detail.OfferEntry);
			await s.Main(() => detail.AcceptCommand.Execute(null));
			var confirm = await s.Shown<ConfirmAcceptOfferViewModel>();
			await s.Refused(() => confirm.YesCommand.Execute(null), QuaveroRes.OnlyOrganiserCanAcceptOffer);

			// Ann asked for The Vault's night: accepting Skyline Terrace is asked first, and push notifications are required.
			await s.SignIn(s.Ann, AppMode.GuestMode);
			confirm = await s.Open<ConfirmAcceptOfferViewModel>(offer);
			s.Answer = message => false;
			await s.Refused(() => confirm.YesCommand.Execute(null), string.Format(QuaveroRes.ClubNotInClubRequsted, "Skyline Terrace"));
			s.Answer = message => message != QuaveroRes.EnablePNAcceptedOffer;
			s.App.CurrentUser.Profile.IsPushNotificationsEnabled = false;
			await s.Refused(() => confirm.YesCommand.Execute(null), QuaveroRes.EnablePNAcceptedOffer);
			Assert.False((bool)(await s.WaitForRow("Offer", o => (string)o["id"] == offer.Id))["IsAccepted"]);

			// Too late: once the night is past (its date moved back a day on the backend, and Ann on another phone, which
			// has only what the backend holds), the group takes no more offers; the late-booking page sends the guest home.
			await s.PastNight();
			await s.SignIn(s.Ann, AppMode.GuestMode, phone: "another phone");
			detail = await s.Open<GuestOfferDetailViewModel>(offer);
			await s.WaitFor(() => detail.OfferEntry);
			await s.Refused(() => detail.AcceptCommand.Execute(null), QuaveroRes.NoMoreBookingTonight);
			var late = await s.Open<LateBookingViewModel>(null);
			await s.Main(() => late.GoToBed.Execute(null));
			await s.Shown<GuestMainViewModel>();
		}

		[Fact]
		public async Task a_promoters_request_for_better_photos_shows_in_the_groups_chat()
		{
			await using var s = await Session.StartAsync();
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var group = await s.OpenUnseenGroup();
			await s.Main(() => group.RequestBetterPhotos.Execute(null));
			await s.WaitForRow("ChatMessage", m => (string)m["ChatRoomId"] == s.Group && (string)m["FromUserId"] == "system");

			await s.SignIn(s.Ann, AppMode.GuestMode);
			var details = await s.OpenMyGroup();
			await s.Main(() => details.OpenGroupChatCommand.Execute(null));
			var chat = await s.Shown<GroupChatViewModel>();
			await s.WaitFor(() => chat.Messages?.FirstOrDefault(m => m.Message == QuaveroRes.PromoterHasRequestedBetterPhotosForYourGroup));
		}

		[Fact]
		public async Task the_promoter_lists_his_offers_to_a_group_and_deletes_one()
		{
			await using var s = await Session.StartAsync();
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var (group, offer) = await s.PatOffers(Session.Vault);

			// The group's offers, each opened for editing with the group's minimum spend.
			var list = await s.Open<PromoterListOfferViewModel>(group.Model);
			await s.WaitFor(() => list.Items?.FirstOrDefault(o => o.Id == (string)offer["id"]));

			var mine = await s.WaitFor(() => group.Model.Offers.SingleOrDefault());
			await s.Main(() => group.SelectedOfferTapped.Execute(mine));
			await s.Main(async () => (await s.Shown<PromoterOfferViewModel>()).DeleteOffer.Execute(null));
			await s.WaitForRow("Offer", o => (string)o["id"] == (string)offer["id"] && (bool)o["deleted"], includeDeleted: true);
			// The group's card in the seen tab no longer says an offer was sent.
			var seen = s.Tab<SeenGroupsViewModel>();
			await s.WaitFor(() => seen.Groups.SelectMany(g => g).FirstOrDefault(g => g.Group.Id == s.Group && !g.ShouldShowOfferSent));
		}

		[Fact]
		public async Task a_club_already_offered_opens_this_promoters_own_offer_where_another_promoter_offered_it_first()
		{
			await using var s = await Session.StartAsync();
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			await s.PatOffers(Session.Vault);
			var quinn = await s.Person("quinn@example.com", "Quinn", Gender.Male, UserType.Promoter);
			await s.SignIn(quinn, AppMode.PromoterMode);
			var (group, _) = await s.PatOffers(Session.Vault);
			var mine = await s.WaitForRow("Offer", o => (string)o["ClubId"] == Session.Vault && (string)o["PromoterId"] == quinn);

			var make = await s.OpenMakeOffer(group);
			await s.Main(() => make.SelectedClub = make.Clubs.First(c => c.Item.Id == Session.Vault && c.IsOffered));
			Assert.Equal((string)mine["id"], (await s.Shown<PromoterOfferViewModel>()).Model.Id);
		}

		[Fact]
		public async Task a_join_table_offer_shows_the_hosts_and_the_offer_pickers_list_the_offers()
		{
			await using var s = await Session.StartAsync();
			await s.MakeGroup(s.Bob, s.Ann);
			var join = await s.BobsJoinOffer();

			await s.SignIn(s.Ann, AppMode.GuestMode);
			var vip = await s.Open<JoinVIPTableOfferDetailViewModel>(join);
			await s.WaitFor(() => vip.InvitationsMedias?.FirstOrDefault());

			var single = await Device.InvokeOnMainThreadAsync(() => Task.FromResult(s.Navigation.NavigateToSingleSelection<SelectSingleOfferViewModel, Offer>(new SingleSelectionOptions<Offer> { AdditionalParam = s.Group })));
			var picker = await s.Shown<SelectSingleOfferViewModel>();
			var first = await s.WaitFor(() => picker.GroupedItems.SelectMany(g => g).FirstOrDefault(o => o.Id == join.Id));
			await s.Main(() => picker.SelectedItem = first);
			Assert.Equal(join.Id, (await single).Id);
			var multi = await s.Open<PromotersOffersMultiSelectionViewModel>(new MultipleSelectionOptions<Offer> { AdditionalParam = await s.LocalGroup() });
			await s.WaitFor(() => multi.GroupedItems.SelectMany(g => g).FirstOrDefault(o => o.Item.Id == join.Id));
		}

		[Fact]
		public async Task switching_to_promoter_mode_asks_for_the_terms_shows_the_help_and_declining_them_switches_back()
		{
			await using var s = await Session.StartAsync(withGroup: false);
			await s.SignIn(s.Pat, AppMode.GuestMode, acceptedTerms: false);
			await s.Main(() => s.Drawer.SwitchMode.Execute(null));
			var terms = await s.WaitFor(() => s.Navigation.CurrentModalViewModel as PromoterTermsViewModel);
			var city = s.App.CurrentCity;
			var costs = string.Format(QuaveroRes.HelpPageDescriptionForPromoter, city.Name, city.CostBoy, city.CostGirl, city.CostModel, city.TableFee, "£");
			await s.WaitFor(() => terms.Description == costs ? "" : null);

			await s.Main(() => terms.AcceptCommand.Execute(null));
			await s.WaitFor(() => s.Navigation.CurrentViewModel?.GetType() == typeof(HowToPromoteViewModel) ? "" : null);
			Assert.IsType<PromoterMainViewModel>(s.Main());
			Assert.True(s.App.GetSetting(AppSettings.AcceptedPromoterTerms, false));

			await s.Main(() => s.Drawer.PromoterTerms.Execute(null));
			terms = await s.WaitFor(() => s.Navigation.CurrentModalViewModel as PromoterTermsViewModel);
			await s.Main(() => terms.CancelCommand.Execute(null));
			await s.WaitFor(() => s.Main() as GuestMainViewModel);
			Assert.False(s.App.GetSetting(AppSettings.AcceptedPromoterTerms, true));
		}

		[Fact]
		public async Task an_events_details_groups_and_promoter_profile_and_the_event_search()
		{
			await using var s = await Session.StartAsync(withGroup: false);
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var evnt = JsonConvert.DeserializeObject<Event>((await s.CreateEvent()).ToString());

			var search = await s.Open<EventSearchViewModel>(new EventSelectionOptions { City = s.App.CurrentCity, Date = evnt.StartDate });
			var listed = await s.WaitFor(() => search.Items?.FirstOrDefault(e => e.Id == evnt.Id));
			await s.Main(() => search.SelectedItem = listed);
			Assert.Equal(listed, await search.SingleSelectionTask.Task);

			var details = await s.Open<EventDetailsViewModel>(evnt);
			await s.Main(() => details.ListOfGroupsCommand.Execute(null));
			Assert.Equal("Pat's night", (await s.Shown<GroupsForTheEventViewModel>()).Title);
			await s.Main(() => s.Navigation.PopAsync());
			await s.Main(() => details.UserProfileCommand.Execute(null));
			var profile = await s.Shown<PromoterProfileViewModel>();
			await s.WaitFor(() => profile.GroupedItems?.SelectMany(g => g).OfType<Event>().FirstOrDefault(e => e.Id == evnt.Id));

			var tabbed = await s.Open<MainEventDetailsViewModel>(evnt);
			var groups = tabbed.ChildViewModels.Values.OfType<EventGroupsViewModel>().Single();
			// The groups tab chosen, as the platform's tabs show it.
			var tabs = (TabbedPage)((NavigationPage)((MasterDetailPage)s.App.MainPage).Detail).CurrentPage;
			await s.Main(() => { tabs.CurrentPage = tabs.Children[1]; tabs.CurrentPage.SendAppearing(); });
			Assert.Equal(evnt.Id, (await s.WaitFor(() => groups.Event)).Id);
			Assert.IsType<Quavero.Mobile.Pages.EventGroupsPage>(tabs.Children[1]);
		}

		[Fact]
		public async Task an_event_edited_while_another_city_is_shown_keeps_its_city()
		{
			await using var s = await Session.StartAsync(withGroup: false);
			await s.SignIn(s.Pat, AppMode.PromoterMode);
			var evnt = JsonConvert.DeserializeObject<Event>((await s.CreateEvent()).ToString());
			var unseen = await s.WaitFor(() => s.Tabs.OfType<UnseenGroupsViewModel>().FirstOrDefault());
			await s.Main(() => unseen.SelectCity.Execute(null));
			var search = await s.Shown<CitySearchViewModel>();
			var paris = await s.WaitFor(() => search.Cities?.FirstOrDefault(c => c.Name == "Paris"));
			await s.Main(() => search.ItemTapped.Execute(paris));
			await s.WaitFor(() => s.App.CurrentCity?.Id == "P" ? "" : null);

			var details = await s.Open<EventDetailsViewModel>(evnt);
			await s.Main(() => details.EditButton.Execute(null));
			var edit = await s.Shown<AddEditEventViewModel>();
			await s.Main(() => { edit.Model.Name = "Pat's late night"; edit.Save.Execute(null); });
			var row = await s.WaitForRow("Event", e => (string)e["Name"] == "Pat's late night");
			Assert.Equal(evnt.CityId, (string)row["CityId"]);
		}

		/// <summary>The backend with Ann, Bob and Pat, Ann's group made with the wizard, and the app started on the stored session of one of them.</summary>
		sealed class Session : AppSession
		{
			public const string Vault = "c1a0000000000000000000000000london", Skyline = "c2a0000000000000000000000000london";
			JObject _london;

			public string Ann, Bob, Pat, Group;
			public Func<string, bool> Answer { set => Agree = value; }

			public static async Task<Session> StartAsync(bool withGroup = true)
			{
				var s = new Session { Backend = await BackendFixture.StartAsync() };
				var (_, cities) = await s.Backend.SendAsync(HttpMethod.Get, "/tables/City", null);
				s._london = (JObject)cities.First(c => (string)c["Name"] == "London");
				s.Ann = await s.Person("ann@example.com", "Ann", Gender.Female, UserType.GeneralUser);
				s.Bob = await s.Person("bob@example.com", "Bob", Gender.Male, UserType.GeneralUser);
				s.Pat = await s.Person("pat@example.com", "Pat", Gender.Male, UserType.Promoter);
				if (withGroup)
					s.Group = await s.MakeGroup(s.Ann, s.Bob);
				return s;
			}

			public Task<string> Person(string email, string first, Gender gender, UserType type) => NewUser(email, new JObject
			{
				["FirstName"] = first, ["LastName"] = "Example", ["Gender"] = (int)gender, ["UserType"] = (int)type,
				["CityId"] = _london["id"], ["IsPushNotificationsEnabled"] = true, ["PhoneNumber"] = "+447911123456",
				["DateOfBirth"] = "1995-03-02T00:00:00Z", ["CountProfilePictures"] = 1
			});

			/// <summary>
			/// The organiser's guest list for The Vault's night, made with the group wizard, this contact on the app
			/// invited; its id once its invitations and requested night are on the backend.
			/// </summary>
			public async Task<string> MakeGroup(string admin, string friend)
			{
				await Insert("Friendship", JObject.FromObject(new { UserId = admin, FriendUserId = friend }), admin);
				await SignIn(admin, AppMode.GuestMode);
				var how = await StartWizard(Tab<MyGroupsViewModel>().NewGroup);
				await Main(() => how.SetGuestListBookingType.Execute(null));
				await Main(async () => (await Shown<WantToReceiveOffersViewModel>()).SetAnswerCommand.Execute(QuaveroRes.Yes));
				var where = await Shown<GroupWhereViewModel>();
				var night = await VaultNight(where);
				await Main(() => { where.ClubListingMultiSelectionViewModel.SelectableSelectedItem = night; where.NextCommand.Execute(null); });
				var confirmation = await InviteFriend(friend);
				await Main(() => confirmation.NextCommand.Execute(null));
				await Main(async () => (await Shown<GroupWarningViewModel>()).Save.Execute(null));
				var id = (string)(await WaitForRow("Group", g => (string)g["AdminId"] == admin))["id"];
				await WaitForRow("ClubRequest", r => (string)r["GroupId"] == id);
				await WaitUntil(async () => (await Rows("GroupInvitation")).Count(i => (string)i["GroupId"] == id) == 2);
				return id;
			}

			/// <summary>Bob's invitation to Ann's group to join his table that night, as his gallery's Invite stores it.</summary>
			public async Task<Offer> BobsJoinOffer()
			{
				var bob = JsonConvert.DeserializeObject<User>((await Backend.SendAsync(HttpMethod.Get, "/tables/User/me", Tokens[Bob])).Body.ToString());
				var club = JsonConvert.DeserializeObject<Club>((await Backend.SendAsync(HttpMethod.Get, "/tables/Club/" + Vault, null)).Body.ToString());
				var row = await Insert("Offer", JObject.FromObject(new Offer { Id = Guid.NewGuid().ToString("N"), GroupId = Group, PromoterId = Bob, Promoter = bob, ClubId = Vault, Club = club,
					MinSpend = 20, IsFreeEntry = true, IsFreeDrinks = true, IsJoinVIPTableBooking = true, OfferType = OfferTypes.TableBooking }), Bob);
				return JsonConvert.DeserializeObject<Offer>(row.ToString());
			}

			/// <summary>The night is past: the group's date a day back on the backend.</summary>
			public Task PastNight() => Backend.SendAsync(new HttpMethod("PATCH"), "/tables/Group/" + Group, Tokens[Ann], new JObject { ["PartyDate"] = DateTime.UtcNow.Date.AddDays(-1) });

			/// <summary>The app started again on the stored session of this user, each user (and phone) with his own data folder.</summary>
			public async Task SignIn(string userId, AppMode mode, bool acceptedTerms = true, string phone = "")
			{
				AppDir = Path.Combine(DataDir, userId + phone);
				Store(AppSettings.CurrentCity, _london);
				await StoreLogin(userId, mode);
				Store(AppSettings.AcceptedPromoterTerms, acceptedTerms);
				await StartApp();
				await Shown<TabbedViewModel>();
			}

			/// <summary>Pat's event at this club (The Vault unless said) on the night of Ann's group, saved from a new event's page.</summary>
			public async Task<JObject> CreateEvent(string clubId = Vault)
			{
				var club = JsonConvert.DeserializeObject<Club>((await Backend.SendAsync(HttpMethod.Get, "/tables/Club/" + clubId, null)).Body.ToString());
				var page = await Open<AddEditEventViewModel>(new Event());
				await Main(() =>
				{
					page.Model.Name = "Pat's night";
					page.Model.IsListed = true;
					page.Model.Location = club;
					page.Model.LocationId = club.Id;
					page.Model.StartDate = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(2));
					page.Model.EndDate = page.Model.StartDate.AddDays(1);
					page.Save.Execute(null);
				});
				return await WaitForRow("Event", e => (string)e["AdminId"] == Pat);
			}

			/// <summary>From the unseen tab, refreshed: Ann's group tapped.</summary>
			public async Task<PromoterEventGroupPromoterViewModel> OpenUnseenGroup()
			{
				var unseen = Tab<UnseenGroupsViewModel>();
				await Main(() => unseen.Refresh.Execute(null));
				var item = await WaitFor(() => unseen.Groups.SelectMany(g => g).FirstOrDefault(g => g.Group.Id == Group));
				await Main(() => unseen.SelectedGroupItem = item);
				return await Shown<PromoterEventGroupPromoterViewModel>();
			}

			/// <summary>From the unseen tab: Ann's group, offered a guest list at this club (listed once for each of its nights) from its Make offer page.</summary>
			public async Task<(PromoterEventGroupPromoterViewModel Group, JObject Offer)> PatOffers(string club)
			{
				var group = await OpenUnseenGroup();
				var make = await OpenMakeOffer(group);
				await Main(() => { make.Clubs.First(c => c.Item.Id == club).Selected = true; make.Save.Execute(null); });
				return (group, await WaitForRow("Offer", o => (string)o["GroupId"] == Group && (string)o["ClubId"] == club));
			}

			/// <summary>The group's Make offer, with its clubs listed.</summary>
			public async Task<PromoterMakeOfferViewModel> OpenMakeOffer(PromoterEventGroupPromoterViewModel group)
			{
				await Main(() => group.MakeOffer.Execute(null));
				var make = await Shown<PromoterMakeOfferViewModel>();
				// The page is ready once its clubs are loaded (locally, then from the backend) and the currency is known.
				await WaitFor(() => make.CurrencySymbol);
				return make;
			}

			/// <summary>The action ends on this message, on the same page.</summary>
			public async Task Refused(Action action, string message)
			{
				var page = await Main(() => Navigation.CurrentViewModel);
				await Main(action);
				await WaitFor(() => Shown().LastOrDefault() == message ? "" : null);
				Assert.Same(page, await Main(() => Navigation.CurrentViewModel));
				Shown().Clear();
			}

			/// <summary>From the My groups tab, refreshed: Ann's group tapped.</summary>
			public async Task<GroupDetailsViewModel> OpenMyGroup()
			{
				var tab = Tab<MyGroupsViewModel>();
				await Main(() => tab.Refresh.Execute(null));
				var group = await WaitFor(() => tab.Groups?.FirstOrDefault(g => g.Id == Group));
				await Main(() => tab.SelectedItem = group);
				return await Shown<GroupDetailsViewModel>();
			}

			/// <summary>From the group's details: its offers, and the one listed tapped.</summary>
			public async Task<GuestOfferDetailViewModel> OpenOffer(GroupDetailsViewModel details)
			{
				await Main(() => details.ShowOffers.Execute(null));
				var offers = await Shown<PromotersOffersViewModel>();
				var listed = await WaitFor(() => offers.GroupedItems?.SelectMany(g => g).OfType<Offer>().FirstOrDefault());
				await Main(() => offers.ItemTapped.Execute(listed));
				var detail = await Shown<GuestOfferDetailViewModel>();
				await WaitFor(() => detail.OfferEntry);
				return detail;
			}

			/// <summary>The offer accepted from its details, confirmed as the page opens: back on the group's details, which
			/// offer the chat and call with the promoter, accepted on the backend.</summary>
			public async Task Accept(GuestOfferDetailViewModel detail)
			{
				await Main(() => detail.AcceptCommand.Execute(null));
				var confirm = await Shown<ConfirmAcceptOfferViewModel>();
				await Main(() => confirm.YesCommand.Execute(null));
				var details = await Shown<GroupDetailsViewModel>();
				await WaitForRow("Offer", o => (string)o["id"] == detail.Model.Id && (bool)o["IsAccepted"]);
				await WaitFor(() => details.CanChatWithPromoter && details.IsCallPromoterVisible ? "" : null);
			}

			/// <summary>The main view model: the root of the navigation.</summary>
			public object Main() => ((NavigationPage)((MasterDetailPage)App.MainPage).Detail).RootPage.BindingContext;

			/// <summary>Ann's group as the app keeps it.</summary>
			public Task<Group> LocalGroup() => Resolve<Quavero.Mobile.Repositories.IGroupRepository>().Get(Group);

			public Task<JObject> WaitForRow(string table, Func<JObject, bool> match, bool includeDeleted = false) =>
				WaitFor(async () => (await Rows(table + (includeDeleted ? "?__includeDeleted=true" : ""))).FirstOrDefault(match));
		}
	}
}
