using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host;
using Quavero.Host.Services;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Quavero.Tests
{
	// Jobs M1-M6: a survey opens from its push or at login, and each question chain ends with its answers and the
	// survey's status on the backend.
	public class SurveyJobTests
	{
		[Fact]
		public async Task M1_pending_survey_opens_from_its_push_and_from_LaunchSurveyIfAny()
		{
			await using var s = await JobSession.StartAsync();
			var row = await s.CreateSurveyRow(SurveyType.BookingConfirmation);
			var toast = (ToastService)DependencyService.Get<IToastService>();

			await new MyFirebaseMessagingService().OnMessageReceived(JobSession.Push(PushNotificationType.BookingConfirmationAvailable, row.ToString(), s.UserId));
			await s.WaitUntil(async () => await s.Resolve<ISurveyRepository>().Count(x => x.Id == (string)row["id"]) > 0);
			await s.Main(() => toast.LastTapAction());
			Assert.Equal((string)row["id"], (await s.Shown<AreYouGoingViewModel>()).Survey.Id);

			await s.Main(() => s.Navigation.PopAsync());
			await s.Main(() => s.Resolve<ILoginService>().LaunchSurveyIfAny());
			Assert.Equal((string)row["id"], (await s.Shown<AreYouGoingViewModel>()).Survey.Id);
		}

		[Fact]
		public async Task M2_booking_confirmation_No_asks_why_not_and_an_answer_given_again_replaces_the_first()
		{
			await using var s = await JobSession.StartAsync();
			var going = await s.OpenSurvey<AreYouGoingViewModel>(SurveyType.BookingConfirmation);

			await s.Answer<WhyNotGoingViewModel>(going, "No");
			await s.Main(() => s.Navigation.PopAsync());
			await s.Shown<AreYouGoingViewModel>();
			var whyNot = await s.Answer<WhyNotGoingViewModel>(going, "No");
			await s.Answer<ThankYouViewModel>(whyNot, "WantBetterOffer");

			Assert.Equal(new[] { "AreYouGoingToClubTonight=No", "WhyNot=WantBetterOffer" }, await s.SavedAnswers(going.Survey));
			Assert.Equal("Done", (string)(await s.Row("Survey", going.Survey.Id))["SurveyStatus"]);
		}

		[Fact]
		public async Task M3_went_to_another_club_picks_it_rates_it_and_gives_feedback()
		{
			await using var s = await JobSession.StartAsync();
			var wentOut = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);

			var wentToClub = await s.Answer<DidYouGoToClubViewModel>(wentOut, "Yes");
			var whichClub = await s.Answer<WhichClubDidYouGoToViewModel>(wentToClub, "No");
			var club = await s.WaitFor(() => whichClub.Clubs?.FirstOrDefault());
			await s.Main(() => whichClub.SelectedClub = club);
			var rateClub = await s.Shown<RateTheClubViewModel>();
			var feedback = await s.Answer<FeedbackQuestionViewModel>(rateClub, "4");
			await s.Main(() => { feedback.FeedbackText = "Too crowded"; feedback.FinishCommand.Execute(null); });
			await s.Shown<ThankYouViewModel>();

			Assert.Equal(new[] { "DidYouGoOut=Yes", "DidYouGoToClub=No", "Feedback=Too crowded", "RateTheClub=4", "WhichClubDidYouGoTo=" + club.Id },
				await s.SavedAnswers(wentOut.Survey));
		}

		[Fact]
		public async Task M4_M5_got_in_counts_the_guests_who_paid_and_the_spend_then_a_five_star_night_asks_for_a_store_rating()
		{
			await using var s = await JobSession.StartAsync();
			var wentOut = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);
			var store = (AppStoreService)DependencyService.Get<IAppStoreService>();
			var storeRequests = store.Requests.Count;
			var asked = s.AnswerDialogs(true);

			var gotIn = await s.Answer<DidYouGetInViewModel>(await s.Answer<DidYouGoToClubViewModel>(wentOut, "Yes"), "Yes");
			var howMany = await s.Answer<HowManyOfYouDidGoInViewModel>(gotIn, "Yes");
			await s.Main(() => { howMany.AddGirlCommand.Execute(null); howMany.AddGirlCommand.Execute(null); howMany.AddBoyCommand.Execute(null); howMany.NextCommand.Execute(null); });
			var whoPaid = await s.Shown<WhoPaidViewModel>();
			var friend = await s.WaitFor(() => whoPaid.Invitations?.FirstOrDefault());
			await s.Main(() => { whoPaid.SelectableSelectedItem = friend; whoPaid.NextCommand.Execute(null); });
			var spend = await s.Shown<SpendViewModel>();
			await s.WaitFor(() => spend.ShowUploadReceipt ? "table booking" : null);
			await s.Main(() => { spend.Spend = "120"; spend.NextCommand.Execute(null); });
			var rate = await s.Shown<RateGuestPartyViewModel>();
			await s.Main(() => { rate.RateClubStar = 4; rate.RatePromoterStar = 5; rate.RateAppStar = 5; rate.RateClubFeedback = "Good music"; rate.DoneCommand.Execute(null); });
			var thankYou = await s.Shown<ThankYouViewModel>();
			await s.WaitFor(() => store.Requests.Count > storeRequests ? "asked" : null);

			Assert.Equal(new[] { "DidYouGetIn=Yes", "DidYouGoOut=Yes", "DidYouGoToClub=Yes", "FeedbackTheApp=", "FeedbackTheClub=Good music", "FeedbackThePromoter=",
				"HowManyOfYouDidGoIn=Girls: 2, Boys: 1", "HowMuchYouSpent=120", "RateTheApp=5", "RateTheClub=4", "RateThePromoter=5", "WhoPaid=" + friend.Item.ToProfileId },
				await s.SavedAnswers(wentOut.Survey));
			Assert.Contains(QuaveroRes.RateClubbableInStore, asked);
			Assert.Equal("NotPurchased", store.Requests.Last().Answer);
			Assert.True(thankYou.ShowAppRating);
		}

		[Fact]
		public async Task M5_did_not_get_in_says_why_and_rates_the_promoter()
		{
			await using var s = await JobSession.StartAsync();
			var wentOut = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);

			var gotIn = await s.Answer<DidYouGetInViewModel>(await s.Answer<DidYouGoToClubViewModel>(wentOut, "Yes"), "Yes");
			var promoter = await s.Answer<RateThePromoterViewModel>(await s.Answer<WhyDidYouNotGetInViewModel>(gotIn, "No"), "DressCode");
			var feedback = await s.Answer<FeedbackQuestionViewModel>(promoter, "2");
			await s.Main(() => feedback.FinishCommand.Execute(null));
			await s.Shown<ThankYouViewModel>();

			Assert.Equal(new[] { "DidYouGetIn=No", "DidYouGoOut=Yes", "DidYouGoToClub=Yes", "Feedback=", "RateThePromoter=2", "WhyDidYouNotGetIn=DressCode" },
				await s.SavedAnswers(wentOut.Survey));
		}

		[Fact]
		public async Task M6_did_not_go_out_explains_then_thank_you_opens_the_next_survey_whose_app_rating_goes_to_the_store()
		{
			await using var s = await JobSession.StartAsync();
			var second = await s.CreateSurveyRow(SurveyType.HostRating);
			await s.Main(() => s.Resolve<ISurveyRepository>().CacheSurveys(s.UserId));
			var first = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);
			var store = (AppStoreService)DependencyService.Get<IAppStoreService>();

			var why = await s.Answer<WhySurveyFeedbackViewModel>(await s.Answer<WhyNotViewModel>(first, "No"), "Other");
			await s.Main(() => { why.FeedbackText = "I was ill"; why.FinishCommand.Execute(null); });
			var thankYou = await s.Shown<ThankYouViewModel>();
			await s.WaitFor(() => thankYou.OkTitle == QuaveroRes.Next ? "next" : null);
			await s.Main(() => thankYou.OkayButtonCommand.Execute(null));
			var next = await s.Shown<DidYouGoOutViewModel>();
			Assert.Equal((string)second["id"], next.Survey.Id);
			Assert.DoesNotContain(s.Navigation.GetNavigationStack(), vm => vm is ThankYouViewModel || vm is WhyNotViewModel);

			var rateApp = await s.Answer<RateTheAppViewModel>(await s.Answer<WhyNotViewModel>(next, "No"), "ChangedMyMind");
			await s.Main(() => { rateApp.RateAppStar = 5; rateApp.DoneCommand.Execute(null); });
			thankYou = await s.Shown<ThankYouViewModel>();
			await s.Main(() => thankYou.RateOnStoreCommand.Execute(null));

			Assert.Equal(new[] { "DidYouGoOut=No", "WhyNot=Other", "WhySurveyFeedback=I was ill" }, await s.SavedAnswers(first.Survey));
			Assert.Equal(new[] { "DidYouGoOut=No", "FeedbackTheApp=", "RateTheApp=5", "WhyNot=ChangedMyMind" }, await s.SavedAnswers(next.Survey));
			Assert.True(thankYou.ShowAppRating);
			Assert.Equal("NotPurchased", store.Requests.Last().Answer);
		}
	}

	// The backend and the app started as the host starts it, a guest signed in on an earlier run; talks to the app on its main thread.
	sealed class JobSession : IAsyncDisposable
	{
		readonly string _dataDir;

		public BackendFixture Backend { get; private set; }
		public App App { get; private set; }
		public string UserId { get; private set; }
		public string Token { get; private set; }
		public string FriendId { get; private set; }

		JobSession(string dataDir) => _dataDir = dataDir;

		public INavigationService Navigation => Resolve<INavigationService>();

		/// <summary>Signed in: as an earlier login left it, the app starts on the guest main view; else on the guest view of the stored city.</summary>
		public static async Task<JobSession> StartAsync(bool signedIn = true)
		{
			var session = new JobSession(Path.Combine(Path.GetTempPath(), "quavero-app-" + Guid.NewGuid().ToString("N")));
			session.Backend = await BackendFixture.StartAsync();
			(session.Token, session.UserId) = await session.Backend.LoginAsync("guest@example.com");
			(_, session.FriendId) = await session.Backend.LoginAsync("friend@example.com");
			Environment.SetEnvironmentVariable("QUAVERO_DATA_DIR", session._dataDir);
			var city = ((JArray)(await session.Backend.SendAsync(HttpMethod.Get, "/tables/City", null)).Body)[0];
			Preferences.Set(AppSettings.CurrentCity.ToString(), city.ToString());
			// The guest's home city, as the profile editing sets it.
			await session.Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + session.UserId, session.Token, new JObject { ["CityId"] = city["id"], ["City"] = city });
			if (signedIn)
			{
				Preferences.Set(AppSettings.AppUser.ToString(), (await session.Backend.SendAsync(HttpMethod.Get, "/tables/User/me", session.Token)).Body.ToString());
				Preferences.Set(AppSettings.AzureAccessToken.ToString(), JsonConvert.SerializeObject(session.Token));
				Preferences.Set(AppSettings.AzureMobileUserId.ToString(), JsonConvert.SerializeObject(session.UserId));
			}
			// A start of the app is a new process on a phone: PushHelper's per-process service cache starts empty.
			foreach (var field in typeof(PushHelper).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
				field.SetValue(null, null);
			session.App = await HostApp.StartAsync(session.Backend.Url, dataDir: session._dataDir);
			if (signedIn)
				await session.WaitUntil(() => Task.FromResult(session.Resolve<IQuaveroMobileServiceClient>().IsLoggedIn));
			return session;
		}

		public T Resolve<T>() => App.Container.Resolve<T>();

		public Task Main(Action action) => Device.InvokeOnMainThreadAsync(action);

		public Task Main(Func<Task> action) => Device.InvokeOnMainThreadAsync(action);

		public Task<T> Main<T>(Func<Task<T>> action) => Device.InvokeOnMainThreadAsync(action);

		public Task<T> Main<T>(Func<T> action) => Device.InvokeOnMainThreadAsync(action);

		public async Task<T> WaitFor<T>(Func<T> get) where T : class
		{
			for (var i = 0; i < 200; i++)
			{
				var value = await Device.InvokeOnMainThreadAsync(get);
				if (value != null)
					return value;
				await Task.Delay(50);
			}
			throw new TimeoutException("Waited 10 s in vain: " + HostApp.DescribeNavigationStack(App));
		}

		public async Task WaitUntil(Func<Task<bool>> check)
		{
			for (var i = 0; i < 200 && !await Device.InvokeOnMainThreadAsync(check); i++)
				await Task.Delay(50);
		}

		public Task<T> Shown<T>() where T : class => WaitFor(() => Navigation.CurrentViewModel as T);

		public async Task<T> Answer<T>(SurveyQuestionViewModel question, string answer) where T : class
		{
			await Main(() => question.SelectCommand.Execute(answer));
			return await Shown<T>();
		}

		/// <summary>Answers every dialog the app shows; returns the messages asked.</summary>
		public List<string> AnswerDialogs(bool answer)
		{
			var asked = new List<string>();
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
			{
				asked.Add(alert.Message);
				alert.SetResult(answer);
			});
			return asked;
		}

		public static Dictionary<string, string> Push(PushNotificationType type, string additionalData, string toId, string message = "Hello") =>
			new Dictionary<string, string> { ["message"] = message, ["type"] = type.ToString(), ["additionalData"] = additionalData, ["toId"] = toId };

		public async Task<JObject> Insert(string table, JObject row)
		{
			var (status, body) = await Backend.SendAsync(HttpMethod.Post, "/tables/" + table, Token, row);
			Assert.True(status < 300, $"{table}: {status} {body}");
			return (JObject)body;
		}

		public async Task<JObject> Row(string table, string id) => (JObject)(await Backend.SendAsync(HttpMethod.Get, $"/tables/{table}/{id}", Token)).Body;

		/// <summary>A group of the signed-in guest with the friend invited, at a table booked at a seeded club: the row as read back, with its invitations and offer.</summary>
		public async Task<JObject> CreateGroup()
		{
			var club = (JObject)((JArray)(await Backend.SendAsync(HttpMethod.Get, "/tables/Club", Token)).Body).First;
			var group = await Insert("Group", new JObject { ["Name"] = "Night out", ["AdminId"] = UserId, ["CityId"] = club["CityId"], ["PartyDate"] = DateTime.UtcNow.Date, ["IsTableBooking"] = true });
			await Insert("GroupInvitation", new JObject { ["GroupId"] = group["id"], ["ToProfileId"] = FriendId });
			await Insert("Offer", new JObject { ["GroupId"] = group["id"], ["ClubId"] = club["id"], ["PromoterId"] = FriendId, ["IsAccepted"] = true });
			return await Row("Group", (string)group["id"]);
		}

		public async Task<JObject> CreateSurveyRow(SurveyType type)
		{
			var group = await CreateGroup();
			return await Insert("Survey", new JObject { ["UserId"] = UserId, ["GroupId"] = group["id"], ["SurveyType"] = type.ToString(), ["SurveyStatus"] = "Todo" });
		}

		public async Task<T> OpenSurvey<T>(SurveyType type) where T : class
		{
			var row = await CreateSurveyRow(type);
			await Main(async () => await Navigation.NavigateToSurvey(await Resolve<ISurveyRepository>().Get((string)row["id"])));
			return await Shown<T>();
		}

		/// <summary>The survey's answers on the backend, as Question=Result, sorted.</summary>
		public async Task<string[]> SavedAnswers(Survey survey)
		{
			var rows = (JArray)(await Backend.SendAsync(HttpMethod.Get, "/tables/SurveyAnswer", Token)).Body;
			return rows.Where(r => (string)r["SurveyId"] == survey.Id).Select(r => $"{r["QuestionText"]}={r["ResultText"]}").OrderBy(a => a, StringComparer.Ordinal).ToArray();
		}

		public async ValueTask DisposeAsync()
		{
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			await Backend.DisposeAsync();
			try
			{
				Directory.Delete(_dataDir, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
