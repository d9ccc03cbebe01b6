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
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Quavero.Tests.Support
{
	// The backend and the app started as the host starts it, a guest signed in on an earlier run; talks to the app on its main thread.
	public sealed class JobSession : IAsyncDisposable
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
