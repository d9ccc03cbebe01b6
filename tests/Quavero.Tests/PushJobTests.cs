using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host.Platform;
using Quavero.Host.Services;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// Push registration and the push handlers: pushes are handed to the app as Firebase would (the host's messaging stand-in),
	// the handler acts on receipt, and a tap opens the notification's page.
	public class PushJobTests
	{
		static JObject Registration(JobSession s, string installationId) =>
			s.Backend.Server.Records("PushRegistration").FirstOrDefault(r => (string)r["installationId"] == installationId);

		[Fact]
		public async Task the_device_registers_with_the_backend_under_its_installation_id_and_unregisters()
		{
			await using var s = await JobSession.StartAsync();

			await s.Main(() => PushHelper.RegisterDeviceForPush());
			// The installation id is set asynchronously after registering, so the test waits for
			// it.
			var installationId = await s.WaitFor(() => s.App.PushInstallationId);
			// The backend record is written after the id is known, so the test waits for it too.
			await s.WaitUntil(() => Task.FromResult(Registration(s, installationId) != null));
			Assert.Equal(s.UserId, (string)Registration(s, installationId)["userId"]);

			await s.Main(() => PushHelper.UnRegister());
			// Unregistering marks the record deleted rather than removing it; Registration still
			// finds it.
			Assert.True((bool)Registration(s, installationId)["deleted"]);
		}

		[Fact]
		public async Task a_push_goes_to_its_handler_with_a_toast_but_not_for_the_open_chat_and_to_the_tray_when_asleep()
		{
			await using var s = await JobSession.StartAsync();
			var group = await s.CreateGroup();
			var firebase = new MyFirebaseMessagingService();
			var toast = (ToastService)DependencyService.Get<IToastService>();
			string Chat(string id, string room) => new JObject { ["id"] = id, ["GroupId"] = room, ["ChatRoomId"] = room, ["FromUserId"] = s.FriendId, ["Message"] = "Hi" }.ToString();

			await firebase.OnMessageReceived(JobSession.Push(PushNotificationType.GroupMessage, Chat("m1", (string)group["id"]), s.UserId, "Group message"));
			await s.WaitUntil(async () => await s.Resolve<IChatMessageRepository>().Count(x => x.Id == "m1") > 0);
			Assert.Equal("Group message", toast.LastMessage);

			// Tapping the toast opens the group chat. From then on, a message to that same room
			// must not toast.
			await s.Main(() => toast.LastTapAction());
			await s.Shown<GroupChatViewModel>();
			await firebase.OnMessageReceived(JobSession.Push(PushNotificationType.ChatMessageReceived, Chat("m2", (string)group["id"]), s.UserId, "Same chat"));
			// An unchanged LastMessage is how "no toast" is observed.
			Assert.Equal("Group message", toast.LastMessage);
			await firebase.OnMessageReceived(JobSession.Push(PushNotificationType.ChatMessageReceived, Chat("m3", "other-room"), s.UserId, "Other chat"));
			Assert.Equal("Other chat", toast.LastMessage);
			// This push is addressed to the friend, not the signed-in user, so it gets no toast.
			await firebase.OnMessageReceived(JobSession.Push(PushNotificationType.NewGroups, "1", s.FriendId, "Not mine"));
			Assert.Equal("Other chat", toast.LastMessage);

			// Once the app is asleep, a push goes to the tray instead of a toast.
			await s.Main(() => s.App.SendSleep());
			await firebase.OnMessageReceived(JobSession.Push(PushNotificationType.NewGroups, "1", s.UserId, "While asleep"));
			Assert.Equal("While asleep", firebase.Tray.Single().Message);
			Assert.Equal("Other chat", toast.LastMessage);
		}

		[Fact]
		public async Task a_notification_tapped_before_login_opens_its_page_once_signed_in()
		{
			await using var s = await JobSession.StartAsync(signedIn: false);
			var notification = new PushNotification { Type = PushNotificationType.AddedToFriends, AdditionalData = s.FriendId, ToId = s.UserId };

			var tap = new MyFirebaseMessagingService().Tap(notification);
			// Without a signed-in user the tap must stay pending, not fail or open a page.
			await Task.Delay(500);
			Assert.False(tap.IsCompleted);

			// Signing in completes the pending tap, which then opens the friend's profile.
			await s.Main(() => s.Resolve<ILoginService>().Login(new LoginResult { AzureAccessToken = s.Token, AzureUserId = s.UserId }));
			await tap;
			Assert.Equal(s.FriendId, (await s.Shown<UserProfileDetailsViewModel>()).Model.Id);
		}

		[Fact]
		public async Task the_inbox_lists_a_received_notification_and_opens_it()
		{
			await using var s = await JobSession.StartAsync();
			var group = await s.CreateGroup();

			await new MyFirebaseMessagingService().OnMessageReceived(JobSession.Push(PushNotificationType.GuestGroupCreated, group.ToString(), s.UserId, "New group nearby"));
			await s.WaitUntil(async () => await s.Resolve<IPushNotificationRepository>().Count() > 0);
			await s.Main(() => s.Navigation.NavigateToAsync<NotificationListViewModel>());
			var inbox = await s.Shown<NotificationListViewModel>();
			var item = await s.WaitFor(() => inbox.Items?.FirstOrDefault());
			Assert.Equal("New group nearby", item.Message);

			await s.Main(() => inbox.ItemTapped.Execute(item));
			await s.Shown<MediaGallery2DViewModel>();
		}

		[Fact]
		public async Task push_is_enforced_before_key_actions_and_refusing_it_turns_push_off_and_email_on()
		{
			await using var s = await JobSession.StartAsync();
			var device = (PushService)DependencyService.Get<IPushService>();
			// Every dialog is answered yes, and the messages asked are recorded in order.
			var asked = s.AnswerDialogs(true);
			s.App.CurrentUser.Profile.IsPushNotificationsEnabled = false;

			// Agreeing still makes the call return false. The effect is that push is switched on
			// in the backend profile.
			Assert.False(await s.Main(() => PushHelper.EnforcePnEnabledAsync("Push is needed to accept offers")));
			Assert.Equal("Push is needed to accept offers", asked.Single());
			await s.WaitUntil(async () => (bool?)(await s.Row("UserProfile", s.UserId))["IsPushNotificationsEnabled"] == true);

			// With notifications off on the device, the prompt shown is RequestNotificationPopup
			// rather than the caller's text.
			device.AreNotificationsEnabled = false;
			asked = s.AnswerDialogs(false);
			try
			{
				Assert.False(await s.Main(() => PushHelper.EnforcePnEnabledAsync("Push is needed to accept offers")));
			}
			finally
			{
				// The device flag is restored even if the assert throws, because the push service
				// comes from the shared DependencyService.
				device.AreNotificationsEnabled = true;
			}
			Assert.Equal(QuaveroRes.RequestNotificationPopup, asked.Single());
			await s.WaitUntil(async () => (bool?)(await s.Row("UserProfile", s.UserId))["IsEmailNotificationsEnabled"] == true);
			var profile = await s.Row("UserProfile", s.UserId);
			// Refusing leaves push off and turns email notifications on.
			Assert.Equal((false, true), ((bool)profile["IsPushNotificationsEnabled"], (bool)profile["IsEmailNotificationsEnabled"]));
		}

		[Fact]
		public async Task the_admin_test_push_is_sent_to_me_and_kept_by_the_backend()
		{
			await using var s = await JobSession.StartAsync();

			await s.Main(() => s.Resolve<SettingsViewModel>().TestPushNotification.Execute(null));
			var sent = await s.WaitFor(() => s.Backend.Server.Records("PushNotification").FirstOrDefault());

			Assert.Equal(("Group", s.UserId, "PushTestPlease!"), ((string)sent["Type"], (string)sent["ToId"], (string)sent["AdditionalData"]));
		}

		[Fact]
		public async Task A_rating_push_reads_as_written_on_a_phone_set_to_German()
		{
			await using var s = await JobSession.StartAsync();
			// The culture is set on the main thread, where the handler runs. In de-DE the decimal
			// separator is a comma, so "4.5" must still read as 4.5 there.
			await s.Main(() => { CultureInfo.CurrentCulture = new CultureInfo("de-DE"); });

			await new MyFirebaseMessagingService().OnMessageReceived(JobSession.Push(PushNotificationType.UpdatedRating, "4.5", s.UserId, "New rating"));
			await s.WaitUntil(async () => (float?)(await s.Row("UserProfile", s.UserId))["Rating"] != null);

			Assert.Equal((4.5f, 4.5f), ((float)s.App.CurrentUser.Profile.Rating, (float)(await s.Row("UserProfile", s.UserId))["Rating"]));
		}

		[Fact]
		public async Task Every_handler_acts_on_receipt_and_opens_its_page_on_tap()
		{
			await using var s = await JobSession.StartAsync();
			var group = await s.CreateGroup();
			var groupId = (string)group["id"];
			var offer = (JObject)group["Offers"][0];
			// The event's id goes into EventId on the accepted offer and the deleted group.
			var ev = await s.Insert("Event", new JObject { ["Name"] = "Launch party", ["StartDate"] = DateTime.UtcNow.Date });
			var survey = await s.Insert("Survey", new JObject { ["UserId"] = s.UserId, ["GroupId"] = groupId, ["SurveyType"] = "HostRating", ["SurveyStatus"] = "Todo" });
			var booking = await s.Insert("Survey", new JObject { ["UserId"] = s.UserId, ["GroupId"] = groupId, ["SurveyType"] = "BookingConfirmation", ["SurveyStatus"] = "Todo" });
			var friend = await s.Main(() => s.Resolve<IUserRepository>().Get(s.FriendId));
			await s.Main(() => s.Resolve<IFriendshipRepository>().InsertAsync(new Friendship { Id = "f1", UserId = s.UserId, FriendUserId = s.FriendId, User = s.App.CurrentUser, Friend = friend }, false));
			var chat = new JObject { ["id"] = "c1", ["GroupId"] = groupId, ["ChatRoomId"] = groupId, ["OfferId"] = offer["id"], ["FromUserId"] = s.FriendId, ["ToUserId"] = s.UserId, ["Message"] = "Hi" };
			var transaction = new JObject { ["id"] = "t1", ["UserId"] = s.UserId, ["GroupId"] = groupId, ["Amount"] = 50 };
			// The clones keep the EventId off the offer and group that other cases send.
			var accepted = (JObject)offer.DeepClone();
			accepted["EventId"] = ev["id"];
			var deletedGroup = (JObject)group.DeepClone();
			deletedGroup["EventId"] = ev["id"];

			Func<Task<bool>> Cached<T>(string id) where T : class, IDTO => async () => await s.Resolve<IRepository<T>>().Get(id, false) != null;
			// This matches the inbox entry by its AdditionalData text, which is the same text the
			// push carries.
			Func<Task<bool>> Inbox(JToken data) => async () => await s.Resolve<IPushNotificationRepository>().Count(x => x.AdditionalData == data.ToString()) > 0;
			// For these cases only the toast check below applies.
			Func<Task<bool>> Toast = () => Task.FromResult(true);
			// Opened lists the view model names, without "ViewModel", pushed above the root in
			// stack order.
			var cases = new (PushNotificationType Type, JToken Data, Func<Task<bool>> Received, string[] Opened)[]
			{
				(PushNotificationType.AddedToFriends, s.FriendId, Toast, new[] { "UserProfileDetails" }),
				(PushNotificationType.ReInvitedToEvent, s.FriendId, Toast, new[] { "UserProfileDetails" }),
				(PushNotificationType.AppNotUpdated, "1", Toast, new string[0]),
				(PushNotificationType.ChangeUserType, new JObject { ["UserType"] = "GeneralUser" }, () => Task.FromResult(s.App.CurrentUser.Profile.UserType == UserType.GeneralUser), new[] { "Model" }),
				(PushNotificationType.GroupModified, group, Inbox(group), new string[0]),
				(PushNotificationType.NewEventPlan, group, Cached<Group>(groupId), new[] { "GroupDetails" }),
				(PushNotificationType.TimeUntilEventStarted, group, Cached<Group>(groupId), new[] { "GroupDetails" }),
				(PushNotificationType.GroupMessage, chat, Cached<ChatMessage>("c1"), new[] { "GroupChat" }),
				(PushNotificationType.GuestGroupCreated, group, Inbox(group), new[] { "MediaGallery2D" }),
				(PushNotificationType.IncorrectMobileNumber, s.UserId, Toast, new[] { "UserProfileDetails" }),
				(PushNotificationType.MembershipCreated, new JObject { ["id"] = "ms1", ["UserId"] = s.UserId, ["Type"] = "TableBlock" }, Cached<Membership>("ms1"), new string[0]),
				(PushNotificationType.MissingPhoto, groupId, Toast, new[] { "GroupDetails", "EditNonUserProfile" }),
				(PushNotificationType.NewGroups, "1", Toast, new[] { "UnseenGroups" }),
				(PushNotificationType.NewOfferUnaccepted, group, Toast, new[] { "GroupDetails", "PromotersOffers" }),
				(PushNotificationType.OfferAccepted, accepted, Inbox(accepted), new[] { "PromoterEventDetails", "EventGroupDetails" }),
				(PushNotificationType.OfferChatMessage, chat, Inbox(chat), new[] { "GroupDetails", "OfferChat" }),
				(PushNotificationType.OfferCreated, offer, Cached<Offer>((string)offer["id"]), new[] { "GroupDetails", "GuestOfferDetail" }),
				(PushNotificationType.OfferDeleted, group, Cached<Group>(groupId), new[] { "GroupDetails" }),
				(PushNotificationType.OfferUnAccepted, offer, async () => (await s.Resolve<IGroupRepository>().Get(groupId, false)).Offers.Single().IsAccepted == false, new string[0]),
				(PushNotificationType.PrivateChatMessage, chat, async () => (await s.Resolve<IFriendshipRepository>().Get("f1", false)).CountNewMessages == 1, new[] { "ContactChat" }),
				(PushNotificationType.UpdatedRating, "4.5", () => Task.FromResult(s.App.CurrentUser.Profile.Rating == 4.5f), new[] { "UserProfileDetails" }),
				(PushNotificationType.NewSurveyAvailable, survey, Cached<Survey>((string)survey["id"]), new[] { "DidYouGoOut" }),
				(PushNotificationType.BookingConfirmationAvailable, booking, Cached<Survey>((string)booking["id"]), new[] { "AreYouGoing" }),
				(PushNotificationType.TablePromoterAllocation, "1", Toast, new string[0]),
				(PushNotificationType.TransactionCreated, transaction, Toast, new[] { "TransactionList", "TransactionDetail" }),
				(PushNotificationType.TransactionUpdated, transaction, Cached<Transaction>("t1"), new[] { "TransactionList", "TransactionDetail" }),
				(PushNotificationType.UserReferralApproved, await s.Row("User", s.FriendId), Toast, new[] { "UserProfileDetails" }),
				(PushNotificationType.UserWelcomeMessage, "1", () => Task.FromResult(s.App.CurrentUser.WelcomeNotificationTime != null), new string[0]),
				(PushNotificationType.GroupDeleted, deletedGroup, async () => (await s.Resolve<IGroupRepository>().Get(groupId, false)).Deleted, new[] { "PromoterEventDetails" }),
			};

			var firebase = new MyFirebaseMessagingService();
			var toast = (ToastService)DependencyService.Get<IToastService>();
			var failures = new List<string>();
			foreach (var (type, data, received, opened) in cases)
			{
				var message = "Push " + type;
				// A JValue is cast so a string arrives unquoted. Objects are sent as their JSON
				// text.
				var push = JobSession.Push(type, data is JValue value ? (string)value : data.ToString(), s.UserId, message);
				await firebase.OnMessageReceived(push);
				await s.WaitUntil(received);
				// The check is rerun on the main thread and recorded, so one run reports every
				// case not acted on.
				if (!await s.Main(received))
					failures.Add($"{type}: not acted on");
				// Every type except UserWelcomeMessage must toast its own message, and that one
				// must not. Each message names its type, so a toast left from an earlier case
				// cannot match.
				if ((toast.LastMessage == message) == (type == PushNotificationType.UserWelcomeMessage))
					failures.Add($"{type}: toast {toast.LastMessage}");

				// Popping to the root without animation leaves the stack holding only what the tap
				// opens.
				await s.Main(() => s.Navigation.PopToRootAsync(false));
				await firebase.Tap(new PushNotification(message, push["type"], push["additionalData"]) { ToId = s.UserId });
				// Skip(1) drops the root page.
				var shown = await s.Main(() => s.Navigation.GetNavigationStack().Skip(1).Select(vm => vm.GetType().Name.Replace("ViewModel", "")).ToArray());
				if (!shown.SequenceEqual(opened))
					failures.Add($"{type}: opened [{string.Join(", ", shown)}]");
			}
			// A case can open the store instead of a page; that shows only as the platform's last
			// opened URI.
			var store = ((HostPlatformServices)Device.PlatformServices).LastOpenedUri;

			Assert.Empty(failures);
			Assert.Equal(new Uri("market://details?id=com.ai.quavero"), store);
		}
	}
}
