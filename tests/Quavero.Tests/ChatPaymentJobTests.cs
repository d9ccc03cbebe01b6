/*
 * Runs the app end to end against a backend fixture. Each test builds a Session, which starts the
 * backend, creates a guest and a friend user, stores the guest's login, starts the app and waits
 * until it is logged in. Tests then drive view models on the main thread and check both the app's
 * state and the backend's rows. HubClient is a second SignalR connection standing in for the other
 * user's phone: it joins a room, queues each addMessage it receives, and Next reads them in
 * arrival order. CreateGroup is the usual starting point: it inserts a group, the friend's
 * invitation and an accepted offer, then returns the group as the app's repository loads it. Tests
 * that change static settings put them back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host;
using Quavero.Host.Services;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using Quavero.Mobile.Services.Implementations;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using Xunit;

namespace Quavero.Tests
{
	// Chats through the backend's ChatHub (the other side being a second hub client) and transactions and
	// payment, in the app started as the host starts it, signed in as the guest.
	public class ChatPaymentJobTests
	{
		/// <summary>
		/// City id passed to CreateGroup; the London call test expects the promoter's own number
		/// here, unlike the "P" city.
		/// </summary>
		const string London = "e0b2cf28fd6b44dfb0a2acbc4beb6e65";

		[Fact]
		public async Task group_chat_message_and_photo_go_both_ways_through_the_hub_and_show_seen_by()
		{
			// Using declarations dispose in reverse order, so the friend's hub connection stops
			// before the session is disposed.
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup(London);
			// The friend joins the group's room before the chat opens, so it is in the room when
			// the guest's first message goes out.
			await using var friend = await s.HubClient(s.FriendToken, group.Id);

			var chat = await s.Open<GroupChatViewModel>(group);
			await s.Send(chat, "See you at ten");
			var sent = await friend.Next();
			// Comparing tuples checks text, sender and group in one assertion.
			Assert.Equal(("See you at ten", s.UserId, group.Id), (sent.Message, sent.FromUserId, sent.GroupId));
			// A photo arrives as links to the uploaded picture, which the media storage (the backend) serves.
			MediaPickerService.PicturePath = Path.Combine(HostApp.DataFolder, "photo.png");
			// A real 2x2 PNG is written so the download below can be compared with the upload byte
			// for byte.
			File.WriteAllBytes(MediaPickerService.PicturePath, BigGustave.PngBuilder.Create(2, 2, false).Save());
			await s.Main(() => chat.AddImageCommand.Execute(null));
			var photo = await friend.Next();
			using var http = new HttpClient();
			// Only the path of each link is kept and appended to the fixture's URL, so the
			// download always goes to the running backend.
			Assert.Equal(File.ReadAllBytes(MediaPickerService.PicturePath), await http.GetByteArrayAsync(s.Backend.Url + new Uri(photo.AttachmentLink).AbsolutePath));
			// The thumbnail is only fetched; GetByteArrayAsync throws on a non-success status,
			// which fails the test.
			await http.GetByteArrayAsync(s.Backend.Url + new Uri(photo.ThumbnailLink).AbsolutePath);
			// The friend's reply goes through the hub's Send with a fresh id. WaitFor then polls
			// the chat until the reply appears.
			await friend.Send(new ChatMessage { Id = Guid.NewGuid().ToString("N"), Message = "On my way", ChatRoomId = group.Id, GroupId = group.Id, FromUserId = s.FriendId, MessageDate = DateTimeOffset.UtcNow });
			await s.WaitFor(() => chat.Messages.FirstOrDefault(m => m.Message == "On my way"));

			// The guest writes last; the friend then opens the chat on her phone and leaves it, and the guest's chat says so.
			await s.Send(chat, "Great");
			// Waiting for the friend's copy ensures "Great" reached the hub before the app is
			// restarted as the friend.
			await friend.Next();
			// The guest's id is kept so the test can sign back in after acting as the friend.
			var guest = s.UserId;
			await s.SignIn(s.FriendId);
			await s.OpenGroupChat(group.Id);
			await s.Main(() => s.Navigation.PopAsync());
			// CreateGroup set the friend's LastChatCheck a day back. A value within the last hour
			// therefore shows that leaving the chat was recorded.
			await s.WaitUntil(async () => (DateTimeOffset)(await s.FindRow("GroupInvitation", r => (string)r["ToId"] == s.FriendId))["LastChatCheck"] > DateTimeOffset.UtcNow.AddHours(-1));
			await s.SignIn(guest);
			chat = await s.OpenGroupChat(group.Id);
			// RefreshAsync runs on each poll so the description is recomputed from the latest
			// backend state. The expected name is the friend's FirstName from StartAsync.
			await s.WaitUntil(async () => { await chat.RefreshAsync(true, false); return chat.LastMessageDescription == "Seen by Fran"; });
		}

		[Fact]
		public async Task an_unreachable_chat_hub_is_tried_when_the_chat_asks_and_not_again_and_again()
		{
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup(London);
			// The hub's address answers no request: each connection is closed as soon as it is made.
			var hub = new TcpListener(IPAddress.Loopback, 0);
			hub.Start();
			var tries = 0;
			// The background loop accepts and immediately closes each connection, counting it.
			// Stop in the finally block makes the accept throw, and the catch ends the loop.
			_ = Task.Run(async () =>
			{
				// Interlocked is used because the count is written here and read by the test's
				// thread.
				try { while (true) { (await hub.AcceptTcpClientAsync()).Dispose(); Interlocked.Increment(ref tries); } }
				catch (Exception) { }
			});
			// App.BackendUrl is static, so it must be restored in the finally block before the
			// session ends.
			App.BackendUrl = "http://127.0.0.1:" + ((IPEndPoint)hub.LocalEndpoint).Port;
			try
			{
				await s.Open<GroupChatViewModel>(group);
				// Tried as the chat appears and as it joins its room, then no more.
				await Task.Delay(2000);
				var tried = tries;
				Assert.NotEqual(0, tried);
				await Task.Delay(2000);
				Assert.Equal(tried, tries);
			}
			finally
			{
				App.BackendUrl = s.Backend.Url;
				hub.Stop();
			}
		}

		[Fact]
		public async Task tap_on_a_sender_from_another_group_opens_their_group()
		{
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup(London);
			// A third user with its own token owns a group the guest is not in.
			var (otherToken, otherId) = await s.Backend.LoginAsync("other@example.com");
			var other = await s.Insert("Group", new JObject { ["Name"] = "Other night", ["AdminId"] = otherId, ["CityId"] = London, ["PartyDate"] = DateTime.UtcNow.Date }, otherToken);
			await s.Insert("GroupInvitation", new JObject { ["GroupId"] = other["id"], ["ToId"] = otherId, ["ToProfileId"] = otherId }, otherToken);
			// The other group is loaded into the app's repository before the chat opens, so the
			// tap has a local group to open.
			await s.Main(() => s.Resolve<IGroupRepository>().Get((string)other["id"], true));
			// The stranger joins the guest's group room without being invited to it.
			await using var stranger = await s.HubClient(otherToken, group.Id);
			var chat = await s.Open<GroupChatViewModel>(group);
			await s.Send(chat, "Who is coming?");
			await stranger.Next();

			await stranger.Send(new ChatMessage { Id = Guid.NewGuid().ToString("N"), Message = "Us!", ChatRoomId = group.Id, GroupId = group.Id, FromUserId = otherId, MessageDate = DateTimeOffset.UtcNow });
			var message = await s.WaitFor(() => chat.Messages.FirstOrDefault(m => m.FromUserId == otherId));
			await s.Main(() => chat.ItemTapped.Execute(message));

			// The gallery shown must belong to the stranger's own group, not to the chat's group.
			Assert.Equal((string)other["id"], (await s.Shown<MediaGallery2DViewModel>()).Group.Id);
		}

		[Fact]
		public async Task offer_chat_reaches_the_promoter_gives_the_call_tip_once_and_calls_through_the_exchange()
		{
			await using var s = await Session.StartAsync();
			// In the "P" city the call is expected to go through the exchange number rather than
			// the promoter's own.
			var group = await s.CreateGroup("P");
			var offer = await s.Main(() => s.Resolve<IOfferRepository>().Get(group.AcceptedOfferId(), true));
			await using var promoter = await s.HubClient(s.FriendToken, offer.Id);
			// asked collects the dialog messages the app shows, so the call tip can be counted
			// later.
			var asked = s.AnswerDialogs();

			var chat = await s.Open<OfferChatViewModel>(offer);
			await s.Send(chat, "call me when you are at the door");
			await s.Send(chat, "call me again");
			// Both messages must arrive in send order; the array initializer evaluates the two
			// Next calls left to right.
			Assert.Equal(new[] { "call me when you are at the door", "call me again" }, new[] { (await promoter.Next()).Message, (await promoter.Next()).Message });
			// Exactly one: the call tip follows the first message only, not each send.
			Assert.Equal(1, asked.Count(a => a == QuaveroRes.CallThePromoterMessage));

			var call = await s.WaitFor(() => chat.ToolbarItems.FirstOrDefault(t => t.Text == QuaveroRes.CallIcon));
			await s.Main(() => call.Command.Execute(null));
			// WaitFor needs a non-null result to stop, so the number check is turned into a string
			// or null.
			await s.WaitFor(() => PhoneDialer.LastNumber == "+447700900000" ? "called" : null);

			// In London, without the exchange: the promoter's own number, the server having made him the group's on the accept.
			var london = await s.CreateGroup(London);
			chat = await s.Open<OfferChatViewModel>(await s.Main(() => s.Resolve<IOfferRepository>().Get(london.AcceptedOfferId(), true)));
			call = await s.WaitFor(() => chat.ToolbarItems.FirstOrDefault(t => t.Text == QuaveroRes.CallIcon));
			await s.Main(() => call.Command.Execute(null));
			await s.WaitFor(() => PhoneDialer.LastNumber == "+447700900123" ? "called" : null);
		}

		[Fact]
		public async Task a_message_of_the_guest_blocked_by_the_server_opens_the_keep_contact_in_the_app_notice()
		{
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup("P");
			var offer = await s.Main(() => s.Resolve<IOfferRepository>().Get(group.AcceptedOfferId(), true));
			await using var promoter = await s.HubClient(s.FriendToken, offer.Id);
			var chat = await s.Open<OfferChatViewModel>(offer);
			// The chat's OfferGroup must be loaded before sending.
			await s.WaitFor(() => chat.OfferGroup);
			await s.Send(chat, "hello");
			await promoter.Next();

			// The server hands the guest's message with a phone number in it back as blocked, and the promoter gets it without the number.
			await s.Send(chat, "07700 900123");

			var notice = await s.Shown<TextViewModel>();
			Assert.Equal((QuaveroRes.KeepAllContactInApp, QuaveroRes.GuestIllegalChatMessage), (notice.Title, notice.Description));
			var blocked = await promoter.Next();
			Assert.Equal(QuaveroRes.ContactInfoNotAllowed, blocked.DisplayMessage);
			// Only the digits are checked, so any formatting left around the removed number does
			// not matter.
			Assert.DoesNotContain("900123", blocked.Message);
		}

		[Fact]
		public async Task skipping_the_offer_unaccepts_it_and_shows_the_other_offers_of_the_group()
		{
			await using var s = await Session.StartAsync();
			// The party date is set a day after today.
			var group = await s.CreateGroup(London, inDays: 1);
			var offer = await s.Main(() => s.Resolve<IOfferRepository>().Get(group.AcceptedOfferId(), true));
			var asked = s.AnswerDialogs();
			var chat = await s.Open<OfferChatViewModel>(offer);
			await s.WaitFor(() => chat.OfferGroup);

			await s.Main(() => chat.SkipOfferCommand.Execute(null));

			await s.Shown<PromotersOffersViewModel>();
			Assert.Contains(QuaveroRes.AreYouSureYouWantToSkipOffer, asked);
			// Polls the Offer row until the server reports IsAccepted false.
			await s.WaitUntil(async () => (bool)(await s.Row("Offer", offer.Id))["IsAccepted"] == false);
			// The server takes the group's promoter back: it waits for offers again.
			var row = await s.Row("Group", group.Id);
			// Reading .Type requires PromoterId to be present with a JSON null; a missing field
			// would throw a NullReferenceException here.
			Assert.Equal((JTokenType.Null, "WaitingForMoreMembers"), (row["PromoterId"].Type, (string)row["GroupStatus"]));
		}

		[Fact]
		public async Task history_of_an_offer_chat_opens_read_only_from_the_transaction()
		{
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup(London);
			// The message is inserted directly, with the accepted offer's id as both ChatRoomId
			// and OfferId.
			await s.Insert("ChatMessage", new JObject { ["Message"] = "Table 4 is yours", ["AttachmentType"] = "Photo", ["Status"] = "Unread", ["ChatRoomId"] = group.AcceptedOfferId(), ["OfferId"] = group.AcceptedOfferId(), ["FromUserId"] = s.FriendId, ["MessageDate"] = DateTimeOffset.UtcNow });
			var detail = await s.OpenTransaction(group.Id, TransactionType.Entrance, TransactionStatus.Pending);
			// The View chat option must be shown before it is tapped.
			await s.WaitFor(() => detail.ShowViewChat ? "shown" : null);

			await s.Main(() => detail.ViewChatCommand.Execute(null));

			var history = await s.Shown<HistoryOfferChatViewModel>();
			Assert.True(history.IsReadOnly);
			// Messages can be null until loaded, hence the null-conditional access.
			await s.WaitFor(() => history.Messages?.FirstOrDefault(m => m.Message == "Table 4 is yours"));
		}

		[Fact]
		public async Task contact_chat_reaches_the_contact_shows_seen_and_resets_the_unread_count_on_closing()
		{
			await using var s = await Session.StartAsync();
			// The guest's side starts at 3 unread messages; closing the chat must bring this row
			// to 0.
			var mine = await s.Insert("Friendship", new JObject { ["UserId"] = s.UserId, ["FriendUserId"] = s.FriendId, ["CountNewMessages"] = 3 });
			// The friend's LastChatCheck is five minutes ahead, later than any message sent during
			// the test, so the guest's message counts as seen.
			await s.Insert("Friendship", new JObject { ["UserId"] = s.FriendId, ["FriendUserId"] = s.UserId, ["LastChatCheck"] = DateTimeOffset.UtcNow.AddMinutes(5) });
			// Contact room ids are the two user ids sorted and joined by a slash, so both users
			// get the same room. For example, ids b and a give "a/b".
			var room = string.Join("/", new[] { s.UserId, s.FriendId }.OrderBy(x => x));
			await using var contact = await s.HubClient(s.FriendToken, room);
			// As the contacts list leaves them: the guest's friendship synced, the friend's user at hand.
			await s.Main(() => s.Resolve<IFriendshipRepository>().GetFriendshipBetweenUsers(s.UserId, s.FriendId, true));
			var friend = await s.Main(() => s.Resolve<IUserRepository>().Get(s.FriendId));

			var chat = await s.Open<ContactChatViewModel>(friend);
			await s.Send(chat, "Drinks at 9?");
			var sent = await contact.Next();
			Assert.Equal(("Drinks at 9?", s.FriendId), (sent.Message, sent.ToUserId));
			await s.WaitUntil(async () => { await chat.RefreshAsync(true, false); return chat.LastMessageDescription == "Seen"; });

			await s.Main(() => s.Navigation.PopAsync());
			await s.WaitUntil(async () => (int)(await s.Row("Friendship", (string)mine["id"]))["CountNewMessages"] == 0);
		}

		[Fact]
		public async Task transactions_are_listed_by_day_with_the_balance_and_a_payout_request_is_still_in_development()
		{
			// The balance is stored on the guest's user row and read back as AccountBalance.
			await using var s = await Session.StartAsync(balance: 25);
			var group = await s.CreateGroup(London);
			await s.Insert("Transaction", new JObject { ["UserId"] = s.UserId, ["GroupId"] = group.Id, ["Amount"] = 40, ["TransactionType"] = "Entrance", ["Status"] = "Pending" });
			// A negative fee sits beside the positive entrance payment.
			await s.Insert("Transaction", new JObject { ["UserId"] = s.UserId, ["Amount"] = -5, ["TransactionType"] = "Fee", ["Status"] = "Unpaid" });
			var asked = s.AnswerDialogs();

			var list = await s.Open<TransactionListViewModel>(null);
			// Both rows are dated today, so the list must group them as one day with two entries.
			var days = await s.WaitFor(() => list.Transactions?.Count == 1 && list.Transactions[0].Count() == 2 ? list.Transactions : null);
			// The day's key is the weekday, day, month name and year, formatted in the current
			// culture.
			Assert.Equal(DateTime.UtcNow.ToString("dddd d MMMM yyyy"), days[0].Key);
			Assert.Equal(new[] { "gbp", "gbp" }, days[0].Select(t => t.CurrencyCountry.IsoCurrencyCode));
			Assert.Equal(25m, list.AccountBalance);

			await s.Main(() => list.RequestPayoutCommand.Execute(null));
			// The payout command only shows a dialog, whose message is the last one collected.
			Assert.Equal(QuaveroRes.RequestPayoutStillDevelopment, await s.WaitFor(() => asked.LastOrDefault()));
		}

		[Fact]
		public async Task transaction_tapped_in_the_list_shows_its_details_and_is_confirmed_on_the_backend()
		{
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup(London);
			var detail = await s.OpenTransaction(group.Id, TransactionType.Transaction, TransactionStatus.Pending);
			// The organiser is shown by the guest's FirstName from StartAsync.
			Assert.Equal("Guest", await s.WaitFor(() => detail.GroupOrganiser));
			Assert.Equal("gbp", (await s.WaitFor(() => detail.CurrencyCountry)).IsoCurrencyCode);
			Assert.True(detail.CanBeConfirmed);

			await s.Main(() => detail.ConfirmCommand.Execute(null));

			await s.Shown<TransactionListViewModel>();
			// Confirming returns to the list first; the backend row is then polled until it reads
			// Confirmed.
			await s.WaitUntil(async () => (string)(await s.Row("Transaction", detail.Model.Id))["Status"] == "Confirmed");
		}

		[Fact]
		public async Task challenge_needs_a_reason_and_is_saved_with_it()
		{
			await using var s = await Session.StartAsync();
			var group = await s.CreateGroup(London);
			var detail = await s.OpenTransaction(group.Id, TransactionType.Tab, TransactionStatus.Pending);
			var asked = s.AnswerDialogs();
			await s.Main(() => detail.ChallengeCommand.Execute(null));
			var challenge = await s.Shown<ChallengeTransactionViewModel>();

			await s.Main(() => challenge.SubmitDisputeCommand.Execute(null));
			// Submitting without a reason shows this warning.
			Assert.Equal(QuaveroRes.TransactionChallengeWarning, await s.WaitFor(() => asked.LastOrDefault()));
			// The reason is set and the command executed in one main-thread action.
			await s.Main(() => { challenge.ChallengeReason = "We were never let in"; challenge.SubmitDisputeCommand.Execute(null); });

			await s.Shown<TransactionListViewModel>();
			await s.WaitUntil(async () => (string)(await s.Row("Transaction", detail.Model.Id))["Status"] == "Challenged");
			Assert.Equal("We were never let in", (string)(await s.Row("Transaction", detail.Model.Id))["ChallengeReason"]);
		}

		[Fact]
		public async Task a_pending_transaction_paid_by_card_is_refused_by_the_card_check_declined_by_billing_and_accepted_through_3d_secure_when_billing_accepts()
		{
			await using var s = await Session.StartAsync();
			// A null group id gives a transaction tied to no group.
			var detail = await s.OpenTransaction(null, TransactionType.FutureRelease, TransactionStatus.Pending);
			var asked = s.AnswerDialogs();
			await s.WaitFor(() => detail.CurrencyCountry);
			// The command's task is discarded; the payment page is awaited through Shown instead.
			_ = s.Main(() => detail.PayNowCommand.Execute(null));
			var payment = await s.Shown<PaymentViewModel>();
			// The amount is the 5 that OpenTransaction inserts, written with the pound sign.
			Assert.Equal("£5", payment.Amount);

			// Notes how many dialogs were shown before paying and waits for one more. Each call
			// therefore returns only the message its own payment caused.
			async Task<string> Pay(string number)
			{
				var count = asked.Count;
				await s.PayByCard(payment, number);
				return await s.WaitFor(() => asked.Count > count ? asked.Last() : null);
			}

			// This number differs from the next only in its last digit, and the app refuses it as
			// invalid.
			Assert.Equal(QuaveroRes.InvalidCardNumber, await Pay("4242 4242 4242 4241"));
			// With ChargesCards off, the card is declined with this message.
			Assert.Equal("Your card was declined.", await Pay("4242 4242 4242 4242"));
			// ChargesCards is static and is reset in the finally block, even when an assertion
			// fails.
			StripeService.ChargesCards = true;
			try
			{
				Assert.Equal("The payment was declined.", await Pay("4242 4242 4242 4242"));
				// Once the server accepts payments, billing asks for an authorization step, which
				// opens the bank's page.
				s.Backend.Server.AcceptPayments = true;
				Assert.Equal(QuaveroRes.AuthorizationStepRequired, await Pay("4242 4242 4242 4242"));
				// The bank's page returns to clubbable://payment, which Android hands to the app.
				var bank = await s.Shown<WebViewModel>();
				// The bank page's URL is handed to the app as the platform would hand over the
				// return link.
				await s.Main(() => s.App.OnPaymentAuthorization(new Uri(bank.Url)));
				Assert.Equal(QuaveroRes.PaymentAccepted, await s.WaitFor(() => asked.LastOrDefault(a => a == QuaveroRes.PaymentAccepted)));
			}
			finally
			{
				StripeService.ChargesCards = false;
			}
			await s.Shown<TransactionDetailViewModel>();
			// Paid: no longer pending, so Pay now is gone.
			await s.WaitFor(() => detail.IsPendingTransaction ? null : "paid");
			// The sorted accepted flags for this transaction's Payment records must be false,
			// false, true: two charges not accepted and one accepted.
			Assert.Equal(new[] { false, false, true }, s.Backend.Server.Records("Payment").Where(p => (string)p["TransactionId"] == detail.Model.Id).Select(p => (bool)p["accepted"]).OrderBy(a => a));
		}

		[Fact]
		public async Task a_payment_page_left_at_the_bank_page_does_not_pay_again_when_a_later_payment_is_authorised()
		{
			await using var s = await Session.StartAsync();
			var detail = await s.OpenTransaction(null, TransactionType.FutureRelease, TransactionStatus.Pending);
			var asked = s.AnswerDialogs();
			await s.WaitFor(() => detail.CurrencyCountry);
			s.Backend.Server.AcceptPayments = true;
			StripeService.ChargesCards = true;
			try
			{
				// Pays up to the point where the bank's page is shown and returns that page.
				async Task<WebViewModel> PayUpToTheBank()
				{
					_ = s.Main(() => detail.PayNowCommand.Execute(null));
					var payment = await s.Shown<PaymentViewModel>();
					await s.PayByCard(payment, "4242 4242 4242 4242");
					return await s.Shown<WebViewModel>();
				}

				// The first time the guest goes back from the bank's page and from the payment page.
				await PayUpToTheBank();
				await s.Main(() => s.Navigation.PopAsync());
				await s.Shown<PaymentViewModel>();
				await s.Main(() => s.Navigation.PopAsync());
				await s.Shown<TransactionDetailViewModel>();

				var bank = await PayUpToTheBank();
				await s.Main(() => s.App.OnPaymentAuthorization(new Uri(bank.Url)));
				await s.WaitFor(() => asked.LastOrDefault(a => a == QuaveroRes.PaymentAccepted));
				// The short pause gives any other payment page time to react before the records
				// are counted.
				await Task.Delay(500);
			}
			finally
			{
				StripeService.ChargesCards = false;
			}
			// Only the open payment page charges again with the bank's answer, and closes.
			Assert.Single(s.Backend.Server.Records("Payment"), p => (string)p["TransactionId"] == detail.Model.Id && (bool)p["accepted"]);
			Assert.Single(asked, a => a == QuaveroRes.PaymentAccepted);
			await s.Shown<TransactionDetailViewModel>();
		}

		// The app started as the host starts it, with the guest signed in by an earlier login; the friend is a second user.
		sealed class Session : AppSession
		{
			/// <summary>
			/// Set in StartAsync; FriendToken looks the friend's token up in Tokens by this id.
			/// </summary>
			public string FriendId;
			public string FriendToken => Tokens[FriendId];

			public static async Task<Session> StartAsync(decimal balance = 0)
			{
				// Each session starts its own backend fixture.
				var s = new Session { Backend = await BackendFixture.StartAsync() };
				var (_, cities) = await s.Backend.SendAsync(HttpMethod.Get, "/tables/City", null);
				// London is found by name in the backend's City table and stored as the app's
				// current city before the app starts.
				var london = cities.First(c => (string)c["Name"] == "London");
				s.UserId = await s.NewUser("guest@example.com", new JObject { ["FirstName"] = "Guest", ["Email"] = "guest@example.com", ["AccountBalance"] = balance });
				s.FriendId = await s.NewUser("friend@example.com", new JObject { ["FirstName"] = "Fran", ["PhoneNumber"] = "+447700900123" });
				s.Store(AppSettings.CurrentCity, london);
				// The login is stored before StartApp, so the app starts already signed in as the
				// guest.
				await s.StoreLogin(s.UserId);
				await s.StartApp();
				// Returns only once the mobile client reports it is logged in.
				await s.WaitUntil(() => Task.FromResult(s.Resolve<IQuaveroMobileServiceClient>().IsLoggedIn));
				return s;
			}

			/// <summary>From the My groups tab, refreshed: the group tapped, then its chat.</summary>
			public async Task<GroupChatViewModel> OpenGroupChat(string groupId)
			{
				var tab = Tab<MyGroupsViewModel>();
				await Main(() => tab.Refresh.Execute(null));
				var group = await WaitFor(() => tab.Groups?.FirstOrDefault(g => g.Id == groupId));
				// Setting SelectedItem on the main thread stands for tapping the group in the
				// list.
				await Main(() => tab.SelectedItem = group);
				await Main(async () => (await Shown<GroupDetailsViewModel>()).OpenGroupChatCommand.Execute(null));
				return await Shown<GroupChatViewModel>();
			}

			/// <summary>
			/// Returns only after the chat lists a message with this text. Sending the same text
			/// twice would match the first copy.
			/// </summary>
			public async Task Send(ChatViewModel chat, string text)
			{
				await Main(() => { chat.Message = text; chat.SendCommand.Execute(null); });
				await WaitFor(() => chat.Messages?.FirstOrDefault(m => m.Message == text));
			}

			/// <summary>From the transactions list, as the drawer opens it: the transaction's row tapped.</summary>
			// The card form filled in as the guest does, and Pay tapped.
			public Task PayByCard(PaymentViewModel payment, string number) => Main(() => { payment.CardNumber = number; payment.Expiry = "12/" + (DateTime.Now.Year % 100 + 2); payment.CVC = "123"; payment.HolderName = "Guest"; payment.PostalCode = "N1 9GU"; payment.PayCommand.Execute(null); });

			/// <summary>
			/// groupId may be null, giving a transaction with no group.
			/// </summary>
			public async Task<TransactionDetailViewModel> OpenTransaction(string groupId, TransactionType type, TransactionStatus status)
			{
				// The enums are written as their names, and the amount is always 5.
				var row = await Insert("Transaction", new JObject { ["UserId"] = UserId, ["GroupId"] = groupId, ["Amount"] = 5, ["TransactionType"] = type.ToString(), ["Status"] = status.ToString() });
				var list = await Open<TransactionListViewModel>(null);
				// SelectMany flattens the day groups; matching on the inserted row's id picks out
				// this transaction.
				var item = await WaitFor(() => list.Transactions?.SelectMany(d => d).FirstOrDefault(t => t.Id == (string)row["id"]));
				await Main(() => list.ItemTapped.Execute(item));
				return await Shown<TransactionDetailViewModel>();
			}

			/// <summary>The guest's group in the city, the friend invited and the friend's accepted offer at one of its clubs.</summary>
			public async Task<Group> CreateGroup(string cityId, int inDays = 0)
			{
				var clubs = await Rows("Club");
				// Falls back to the first club of any city when none has this CityId.
				var club = clubs.FirstOrDefault(c => (string)c["CityId"] == cityId) ?? clubs.First();
				// Every field, as the app writes a group.
				var group = await Insert("Group", JObject.FromObject(new Group { Name = "Night out", AdminId = UserId, CityId = cityId, PartyDate = DateTime.UtcNow.Date.AddDays(inDays) }));
				// LastChatCheck starts a day back, so a later chat check by the friend shows up as
				// a change.
				await Insert("GroupInvitation", new JObject { ["GroupId"] = group["id"], ["ToId"] = FriendId, ["ToProfileId"] = FriendId, ["LastChatCheck"] = DateTimeOffset.UtcNow.AddDays(-1) });
				// The friend is the promoter of an accepted GroupOffer, which AcceptedOfferId
				// later finds.
				await Insert("Offer", new JObject { ["GroupId"] = group["id"], ["ClubId"] = club["id"], ["PromoterId"] = FriendId, ["IsAccepted"] = true, ["OfferType"] = "GroupOffer" });
				// The group is returned as the app's repository loads it; its Offers must include
				// the accepted offer for AcceptedOfferId.
				return await Main(() => Resolve<IGroupRepository>().Get((string)group["id"], true));
			}

			/// <summary>A second hub client (another user's phone), in the room; Next() gives the messages it receives.</summary>
			public async Task<HubClient> HubClient(string token, string room)
			{
				var client = new HubClient(Backend.Url, token);
				await client.Join(room);
				return client;
			}
		}

		sealed class HubClient : IAsyncDisposable
		{
			readonly HubConnection _connection;
			readonly IHubProxy _hub;
			readonly System.Threading.Channels.Channel<ChatMessage> _received = System.Threading.Channels.Channel.CreateUnbounded<ChatMessage>();

			public HubClient(string url, string token)
			{
				_connection = new HubConnection(url);
				// Every hub request carries the user's token in this header.
				_connection.Headers["X-ZUMO-AUTH"] = token;
				_hub = _connection.CreateHubProxy("ChatHub");
				// The handler is registered before Start, so messages arriving after the join are
				// queued. TryWrite always succeeds on an unbounded channel.
				_hub.On<ChatMessage>("addMessage", message => _received.Writer.TryWrite(message));
			}

			public async Task Join(string room)
			{
				// The connection must be started before JoinChatRoom can be invoked.
				await _connection.Start();
				await _hub.Invoke("JoinChatRoom", room);
			}

			public Task Send(ChatMessage message) => _hub.Invoke("Send", message);

			/// <summary>
			/// Throws TimeoutException if no message arrives within 15 seconds.
			/// </summary>
			public async Task<ChatMessage> Next() => await _received.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(15));

			public ValueTask DisposeAsync()
			{
				// Stop is synchronous, so a completed ValueTask is returned.
				_connection.Stop();
				return default;
			}
		}
	}

	static class GroupTestExtensions
	{
		/// <summary>
		/// First throws if the group has no accepted offer, for example when Offers was not loaded.
		/// </summary>
		public static string AcceptedOfferId(this Group group) => group.Offers.First(o => o.IsAccepted).Id;
	}
}
