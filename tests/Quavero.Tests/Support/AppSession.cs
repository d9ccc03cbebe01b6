using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host;
using Quavero.Host.Services;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Pages.Common;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Quavero.Tests.Support
{
	// What every job test's session has: the backend, the app started as the host starts it on a data folder of its own,
	// the users made on the backend, the alerts and action sheets answered and kept, and the app's main thread to talk to.
	public abstract class AppSession : IAsyncDisposable
	{
		/// <summary>The Vault's night, two days from now.</summary>
		public const string VaultNightId = "l1000000000000000000000000000vault";

		static AppSession _current;
		readonly List<string> _said = new List<string>();
		string _choice;

		protected readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();

		/// <summary>The answer to each alert (by its message); agreed to unless a test says otherwise.</summary>
		public Func<string, bool> Agree = message => true;

		public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "quavero-app-" + Guid.NewGuid().ToString("N"));
		/// <summary>The data folder the app starts on, where its settings are kept: DataDir or one below it.</summary>
		protected string AppDir { get; set; }
		public BackendFixture Backend { get; protected set; }
		public App App { get; protected set; }
		/// <summary>The signed-in user, whose token the backend helpers use.</summary>
		public string UserId { get; protected set; }
		public string Token => UserId == null ? null : Tokens[UserId];

		public INavigationService Navigation => Resolve<INavigationService>();
		public DrawerMenuViewModel Drawer => (DrawerMenuViewModel)((FlyoutPage)App.MainPage).Flyout.BindingContext;

		/// <summary>The main view's tabbed page, the root of the drawer's navigation page.</summary>
		public TabbedPage MainTabs => (TabbedPage)((NavigationPage)((FlyoutPage)App.MainPage).Detail).RootPage;

		public IEnumerable<ViewModel> Tabs => ((TabbedViewModel)MainTabs.BindingContext).ChildViewModels.Values;

		protected AppSession()
		{
			AppDir = DataDir;
			// Only this session answers from now on, also when an earlier one failed to start and was never disposed.
			_current?.StopAnswering();
			_current = this;
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => { Keep(alert.Message); alert.SetResult(Agree(alert.Message)); });
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => { Keep(sheet.Title); sheet.SetResult(_choice); });
		}

		void StopAnswering()
		{
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
		}

		void Keep(string message)
		{
			lock (_said)
				_said.Add(message);
		}

		/// <summary>A user signed in on the backend with the app's own login (made on first use), with these profile values.</summary>
		protected async Task<string> NewUser(string email, JObject profile = null)
		{
			var (token, id) = await Backend.LoginAsync(email);
			Tokens[id] = token;
			if (profile != null)
				await Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + id, token, profile);
			return id;
		}

		/// <summary>A setting as the app keeps it, in the data folder it starts on.</summary>
		protected void Store(AppSettings setting, object value)
		{
			Environment.SetEnvironmentVariable("QUAVERO_DATA_DIR", AppDir);
			Preferences.Set(setting.ToString(), JsonConvert.SerializeObject(value));
		}

		/// <summary>The settings an earlier login of this user leaves: the user, the token, its provider (the app's own login) and the mode.</summary>
		protected async Task StoreLogin(string userId, AppMode? mode = null)
		{
			Store(AppSettings.AppUser, (await Backend.SendAsync(HttpMethod.Get, "/tables/User/me", Tokens[userId])).Body);
			Store(AppSettings.AzureAccessToken, Tokens[userId]);
			Store(AppSettings.AzureMobileUserId, userId);
			Store(AppSettings.AzureLoginProvider, LoginProvider.Quavero);
			if (mode != null)
				Store(AppSettings.AppMode, mode.Value);
		}

		/// <summary>The app started again on this user's stored session in London, as a guest, each user (and phone) with a data folder of his own.</summary>
		public async Task SignIn(string userId)
		{
			UserId = userId;
			AppDir = Path.Combine(DataDir, userId);
			Store(AppSettings.CurrentCity, ((JArray)(await Backend.SendAsync(HttpMethod.Get, "/tables/City", null)).Body).First(c => (string)c["Name"] == "London"));
			await StoreLogin(userId, AppMode.GuestMode);
			await StartApp();
			await Shown<GuestMainViewModel>();
		}

		/// <summary>The app started as the host starts it, in a new process: PushHelper's per-process service cache starts empty.</summary>
		protected async Task StartApp(string openUrl = null)
		{
			await SignOut();
			foreach (var field in typeof(PushHelper).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
				field.SetValue(null, null);
			App = await HostApp.StartAsync(Backend.Url, dataDir: AppDir, openUrl: openUrl);
		}

		public T Resolve<T>() => App.Container.Resolve<T>();

		public T Tab<T>() where T : ViewModel => Tabs.OfType<T>().Single();

		public Task Main(Action action) => Device.InvokeOnMainThreadAsync(action);

		public Task Main(Func<Task> action) => Device.InvokeOnMainThreadAsync(action);

		public Task<T> Main<T>(Func<Task<T>> action) => Device.InvokeOnMainThreadAsync(action);

		public Task<T> Main<T>(Func<T> action) => Device.InvokeOnMainThreadAsync(action);

		/// <summary>Starts the call on the main thread; the task it returns completes with the result of the page it opens.</summary>
		public async Task<Task<T>> Begin<T>(Func<Task<T>> call)
		{
			Task<T> result = null;
			await Main(() => { result = call(); });
			return result;
		}

		/// <summary>Polls get on the app's main thread for up to 30 s until it gives a value.</summary>
		public Task<T> WaitFor<T>(Func<T> get) where T : class => WaitFor(() => Main(get));

		/// <summary>Polls get for up to 30 s until it gives a value.</summary>
		public async Task<T> WaitFor<T>(Func<Task<T>> get) where T : class
		{
			for (var i = 0; i < 600; i++)
			{
				var value = await get();
				if (value != null)
					return value;
				await Task.Delay(50);
			}
			throw new TimeoutException("Waited 30 s in vain: " + await Main(() => HostApp.DescribeNavigationStack(App)) + " said: " + string.Join(" | ", Shown()));
		}

		/// <summary>Polls check, on the app's main thread, for up to 30 s until it holds.</summary>
		public Task WaitUntil(Func<Task<bool>> check) => WaitFor(async () => await Main(check) ? "" : null);

		public virtual object CurrentViewModel() => Navigation.CurrentViewModel;

		public Task<T> Shown<T>() where T : class => WaitFor(() => CurrentViewModel() as T);

		/// <summary>The page as the user opens it: pushed with the argument its caller gives.</summary>
		public async Task<T> Open<T>(object args) where T : ViewModel
		{
			await Main(() => Navigation.NavigateToAsync<T>(args));
			return await Shown<T>();
		}

		/// <summary>A "new group" button, then the party date picked in the calendar: the Vault's night.</summary>
		public async Task<GroupHowViewModel> StartWizard(System.Windows.Input.ICommand newGroup)
		{
			await Main(() => newGroup.Execute(null));
			var when = await Shown<GroupWhenViewModel>();
			await Main(() => when.PickDateCommand.Execute(null));
			var popup = await WaitFor(() => PopupNavigation.Instance.PopupStack.LastOrDefault() as PickDatePopupPage);
			await Main(() =>
			{
				popup.FindByName<RadCalendar>("whenCalendar").SelectedDate = DateTime.UtcNow.Date.AddDays(2);
				popup.FindByName<Button>("continueButton").SendClicked();
			});
			return await Shown<GroupHowViewModel>();
		}

		/// <summary>The Vault's night in the venues, once they are loaded.</summary>
		public Task<Selection<ClubListing>> VaultNight(GroupWhereViewModel where) =>
			WaitFor(() => where.ClubListingMultiSelectionViewModel.IsBusy ? null : where.ClubListingMultiSelectionViewModel.SelectableItems.FirstOrDefault(x => x.Item.Id == VaultNightId));

		/// <summary>From who is coming: no phone contacts, this friend ticked among the app contacts.</summary>
		public async Task<GroupConfirmationViewModel> InviteFriend(string friendId)
		{
			await Main(async () => (await Shown<GroupWhoViewModel>()).NextCommand.Execute(null));
			var contacts = await Shown<GroupAppContactsViewModel>();
			var friend = await WaitFor(() => contacts.SelectMultipleAppContactsViewModel.IsBusy ? null : contacts.SelectMultipleAppContactsViewModel.SelectableItems.FirstOrDefault(x => x.Item.FriendUserId == friendId));
			await Main(() => { contacts.SelectMultipleAppContactsViewModel.SelectableSelectedItem = friend; contacts.NextCommand.Execute(null); });
			return await Shown<GroupConfirmationViewModel>();
		}

		/// <summary>The messages of the alerts and titles of the action sheets shown so far.</summary>
		public List<string> Shown() => _said;

		/// <summary>The next message shown in an alert or action sheet, taken off the list.</summary>
		public async Task<string> Said()
		{
			await WaitFor(() => { lock (_said) return _said.Count > 0 ? "" : null; });
			lock (_said)
			{
				var message = _said[0];
				_said.RemoveAt(0);
				return message;
			}
		}

		/// <summary>The answer given to every alert from now on; returns the messages shown from now on.</summary>
		public List<string> AnswerDialogs(bool answer = true)
		{
			Agree = message => answer;
			lock (_said)
				_said.Clear();
			return _said;
		}

		/// <summary>The answer given to the next action sheets (alerts as Agree says); returns what was shown.</summary>
		public List<string> Choose(string answer)
		{
			_choice = answer;
			return _said;
		}

		/// <summary>A width x height PNG in the data folder, for the picker to hand over.</summary>
		public string Picture(int width = 40, int height = 30)
		{
			var builder = BigGustave.PngBuilder.Create(width, height, false);
			for (var x = 0; x < width; x++)
				builder.SetPixel((byte)x, 100, 200, x, 0);
			Directory.CreateDirectory(DataDir);
			var path = Path.Combine(DataDir, "picture.png");
			using (var file = File.Create(path))
				builder.Save(file);
			return path;
		}

		string ReadToken => Token ?? Tokens.Values.FirstOrDefault();

		/// <summary>Adds the row as this user (a user made here, or a token), else as the signed-in one.</summary>
		public async Task<JObject> Insert(string table, JObject row, string asUser = null)
		{
			var token = asUser == null ? Token : Tokens.TryGetValue(asUser, out var mapped) ? mapped : asUser;
			var (status, body) = await Backend.SendAsync(HttpMethod.Post, "/tables/" + table, token, row);
			Assert.True(status < 300, $"{table}: {status} {body}");
			return (JObject)body;
		}

		public async Task<JObject> Row(string table, string id) => (await Backend.SendAsync(HttpMethod.Get, $"/tables/{table}/{id}", ReadToken)).Body as JObject;

		public async Task<List<JObject>> Rows(string table) => ((JArray)(await Backend.SendAsync(HttpMethod.Get, "/tables/" + table, ReadToken)).Body).OfType<JObject>().ToList();

		public async Task<JObject> FindRowOrNull(string table, Func<JObject, bool> match) => (await Rows(table)).FirstOrDefault(match);

		public async Task<JObject> FindRow(string table, Func<JObject, bool> match) => await FindRowOrNull(table, match) ?? throw new InvalidOperationException("No such " + table);

		/// <summary>The app left: signed out, its hub client stops instead of reconnecting to a stopped backend for ever.</summary>
		Task SignOut() => App == null ? Task.CompletedTask : Main(() => { Resolve<IMobileServiceClient>().CurrentUser = null; Resolve<IChatService>().Disconnect(); });

		public virtual async ValueTask DisposeAsync()
		{
			StopAnswering();
			await SignOut();
			MediaPickerService.PicturePath = null;
			await Backend.DisposeAsync();
			try
			{
				Directory.Delete(DataDir, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
