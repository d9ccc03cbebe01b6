using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quavero.Enum;
using Quavero.Host.Services;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// Surveys: a survey opens from its push or at login, and each question chain ends with its answers and the
	// survey's status on the backend.
	public class SurveyJobTests
	{
		[Fact]
		public async Task pending_survey_opens_after_sign_in_from_its_push_and_after_a_restart()
		{
			await using var s = await JobSession.StartAsync(signedIn: false);
			var row = await s.CreateSurveyRow(SurveyType.BookingConfirmation);
			var toast = (ToastService)DependencyService.Get<IToastService>();

			// The session starts signed out, so the pending survey can only show once the login
			// finishes.
			await s.Main(() => s.Drawer.LoginCommand.Execute(null));
			var login = await s.Shown<MainLoginViewModel>();
			await s.Main(() => login.QuaveroLoginCommand.Execute(null));
			var email = await s.Shown<QuaveroLoginViewModel>();
			await s.Main(() => { email.Email = "guest@example.com"; email.Password = "secret"; email.LogInCommand.Execute(null); });
			var going = await s.Shown<AreYouGoingViewModel>();
			Assert.Equal((string)row["id"], going.Survey.Id);
			// The promoter named from the survey's group's accepted offer.
			await s.WaitFor(() => going.QuestionText == string.Format(QuaveroRes.AreYouGoingToClubTonight, "The Vault", "Fran") ? "" : null);

			// Leaving the survey unanswered keeps it pending, so both the push tap and the restart
			// below open the same row.
			await s.Main(() => s.Navigation.PopAsync());
			await new MyFirebaseMessagingService().OnMessageReceived(JobSession.Push(PushNotificationType.BookingConfirmationAvailable, row.ToString(), s.UserId));
			await s.Main(() => toast.LastTapAction());
			Assert.Equal((string)row["id"], (await s.Shown<AreYouGoingViewModel>()).Survey.Id);

			await s.Restart();
			Assert.Equal((string)row["id"], (await s.Shown<AreYouGoingViewModel>()).Survey.Id);
		}

		[Fact]
		public async Task booking_confirmation_No_asks_why_not_and_an_answer_given_again_replaces_the_first()
		{
			await using var s = await JobSession.StartAsync();
			var going = await s.OpenSurvey<AreYouGoingViewModel>(SurveyType.BookingConfirmation);

			await s.Answer<WhyNotGoingViewModel>(going, "No");
			await s.Main(() => s.Navigation.PopAsync());
			await s.Shown<AreYouGoingViewModel>();
			// Answering "No" a second time must replace the first answer: only one
			// AreYouGoingToClubTonight entry is saved.
			var whyNot = await s.Answer<WhyNotGoingViewModel>(going, "No");
			await s.Answer<ThankYouViewModel>(whyNot, "WantBetterOffer");

			// Expected answers are listed in question-name order, not the order they were given.
			Assert.Equal(new[] { "AreYouGoingToClubTonight=No", "WhyNot=WantBetterOffer" }, await s.SavedAnswers(going.Survey));
			Assert.Equal("Done", (string)(await s.Row("Survey", going.Survey.Id))["SurveyStatus"]);
		}

		[Fact]
		public async Task went_to_another_club_picks_it_rates_it_and_gives_feedback()
		{
			await using var s = await JobSession.StartAsync();
			var wentOut = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);

			var wentToClub = await s.Answer<DidYouGoToClubViewModel>(wentOut, "Yes");
			var whichClub = await s.Answer<WhichClubDidYouGoToViewModel>(wentToClub, "No");
			// Clubs load asynchronously, so the first one is awaited before it is picked.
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
		public async Task got_in_counts_the_guests_who_paid_and_the_spend_then_a_five_star_night_asks_for_a_store_rating()
		{
			await using var s = await JobSession.StartAsync();
			var wentOut = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);
			var store = (AppStoreService)DependencyService.Get<IAppStoreService>();
			// The count is taken first so that only a store request made during this survey
			// satisfies the wait below.
			var storeRequests = store.Requests.Count;
			// Dialogs are answered yes and their texts collected, so the store-rating prompt can
			// be checked afterwards.
			var asked = s.AnswerDialogs(true);

			var gotIn = await s.Answer<DidYouGetInViewModel>(await s.Answer<DidYouGoToClubViewModel>(wentOut, "Yes"), "Yes");
			var howMany = await s.Answer<HowManyOfYouDidGoInViewModel>(gotIn, "Yes");
			// Two girls and one boy are saved as "Girls: 2, Boys: 1".
			await s.Main(() => { howMany.AddGirlCommand.Execute(null); howMany.AddGirlCommand.Execute(null); howMany.AddBoyCommand.Execute(null); howMany.NextCommand.Execute(null); });
			var whoPaid = await s.Shown<WhoPaidViewModel>();
			var friend = await s.WaitFor(() => whoPaid.Invitations?.FirstOrDefault());
			await s.Main(() => { whoPaid.SelectableSelectedItem = friend; whoPaid.NextCommand.Execute(null); });
			var spend = await s.Shown<SpendViewModel>();
			// The receipt upload only shows once the booking is known to be a table booking.
			await s.WaitFor(() => spend.ShowUploadReceipt ? "table booking" : null);
			await s.Main(() => { spend.Spend = "120"; spend.NextCommand.Execute(null); });
			var rate = await s.Shown<RateGuestPartyViewModel>();
			// A five-star app rating is what leads to the store request awaited next. Promoter and
			// app feedback are left empty and are saved as empty answers.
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
		public async Task did_not_get_in_says_why_and_rates_the_promoter()
		{
			await using var s = await JobSession.StartAsync();
			var wentOut = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);

			var gotIn = await s.Answer<DidYouGetInViewModel>(await s.Answer<DidYouGoToClubViewModel>(wentOut, "Yes"), "Yes");
			// "No" on getting in leads to the reason, and the reason leads to the promoter rating.
			var promoter = await s.Answer<RateThePromoterViewModel>(await s.Answer<WhyDidYouNotGetInViewModel>(gotIn, "No"), "DressCode");
			var feedback = await s.Answer<FeedbackQuestionViewModel>(promoter, "2");
			await s.Main(() => feedback.FinishCommand.Execute(null));
			await s.Shown<ThankYouViewModel>();

			Assert.Equal(new[] { "DidYouGetIn=No", "DidYouGoOut=Yes", "DidYouGoToClub=Yes", "Feedback=", "RateThePromoter=2", "WhyDidYouNotGetIn=DressCode" },
				await s.SavedAnswers(wentOut.Survey));
		}

		[Fact]
		public async Task did_not_go_out_explains_then_thank_you_opens_the_next_survey_whose_app_rating_goes_to_the_store()
		{
			await using var s = await JobSession.StartAsync();
			// The second survey is created and cached before the first opens, so the thank-you
			// page can offer it as the next one.
			var second = await s.CreateSurveyRow(SurveyType.HostRating);
			await s.Main(() => s.Resolve<ISurveyRepository>().CacheSurveys(s.UserId));
			var first = await s.OpenSurvey<DidYouGoOutViewModel>(SurveyType.HostRating);
			var store = (AppStoreService)DependencyService.Get<IAppStoreService>();

			var why = await s.Answer<WhySurveyFeedbackViewModel>(await s.Answer<WhyNotViewModel>(first, "No"), "Other");
			await s.Main(() => { why.FeedbackText = "I was ill"; why.FinishCommand.Execute(null); });
			var thankYou = await s.Shown<ThankYouViewModel>();
			// OkTitle changes to Next only once the further pending survey is known.
			await s.WaitFor(() => thankYou.OkTitle == QuaveroRes.Next ? "next" : null);
			await s.Main(() => thankYou.OkayButtonCommand.Execute(null));
			var next = await s.Shown<DidYouGoOutViewModel>();
			Assert.Equal((string)second["id"], next.Survey.Id);
			// Opening the next survey removes the finished survey's pages from the stack.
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
}
