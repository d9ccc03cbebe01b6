using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.ViewModels;

namespace Quavero.Tests.Support
{
	// The backend and the app started as the host starts it, a guest signed in on an earlier run; talks to the app on its main thread.
	public sealed class JobSession : AppSession
	{
		public string FriendId { get; private set; }

		/// <summary>Signed in: as an earlier login left it, the app starts on the guest main view, its start done once the device is registered for push; else on the guest view of the stored city.</summary>
		public static async Task<JobSession> StartAsync(bool signedIn = true)
		{
			var session = new JobSession { Backend = await BackendFixture.StartAsync() };
			var city = ((JArray)(await session.Backend.SendAsync(HttpMethod.Get, "/tables/City", null)).Body)[0];
			session.Store(AppSettings.CurrentCity, city);
			// The guest's home city, as the profile editing sets it.
			session.UserId = await session.NewUser("guest@example.com", null);
			session.FriendId = await session.NewUser("friend@example.com", new JObject { ["FirstName"] = "Fran" });
			if (signedIn)
				await session.StoreLogin(session.UserId);
			await session.StartApp();
			if (signedIn)
				await session.WaitFor(() => session.Backend.Server.Records("PushRegistration").FirstOrDefault());
			return session;
		}

		/// <summary>The app started again, as a new process on the same data folder.</summary>
		public Task Restart() => StartApp();

		public async Task<T> Answer<T>(SurveyQuestionViewModel question, string answer) where T : class
		{
			await Main(() => question.SelectCommand.Execute(answer));
			return await Shown<T>();
		}

		public static Dictionary<string, string> Push(PushNotificationType type, string additionalData, string toId, string message = "Hello") =>
			new Dictionary<string, string> { ["message"] = message, ["type"] = type.ToString(), ["additionalData"] = additionalData, ["toId"] = toId };

		/// <summary>A group of the signed-in guest with the friend invited, at a table booked at a seeded club: the row as read back, with its invitations and offer.</summary>
		public async Task<JObject> CreateGroup()
		{
			var club = (await Rows("Club")).First();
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
			return (await Rows("SurveyAnswer")).Where(r => (string)r["SurveyId"] == survey.Id).Select(r => $"{r["QuestionText"]}={r["ResultText"]}").OrderBy(a => a, StringComparer.Ordinal).ToArray();
		}
	}
}
