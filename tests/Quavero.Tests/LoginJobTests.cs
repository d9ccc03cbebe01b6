using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.Views;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Auth;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// Login, session and logout: the app started as the host starts it against the stand-in backend, by a
	// guest who has picked a city; each login starts from the drawer's Login item.
	public class LoginJobTests
	{
		[Fact]
		public async Task Email_login_checks_the_form_refuses_a_wrong_password_and_signs_the_user_in()
		{
			await using var run = await Run.StartAsync();
			// Ann signs in at the backend once, so the account exists with this password before
			// the app tries it.
			await run.Backend.LoginAsync("ann@example.com", "right-password");

			var login = await run.OpenQuaveroLogin();
			// A badly formed email and a too short password are refused by the form itself.
			await run.LogIn(login, "ann.example.com", "right-password");
			await run.LogIn(login, "ann@example.com", "1234");
			// Exactly these two alerts show, so neither attempt reached the backend.
			Assert.Equal(new[] { QuaveroRes.EmailIsNotValid, QuaveroRes.PasswordIsNotValid }, run.Alerts);

			await run.LogIn(login, "ann@example.com", "wrong-password");
			await run.WaitFor(() => run.Alerts.Contains(QuaveroRes.LoginError) ? "" : null);
			await run.SignedOut();

			await run.LogIn(await run.OpenQuaveroLogin(), "ann@example.com", "right-password");
			var user = await run.SignedIn<GuestMainViewModel>();
			Assert.Equal("ann@example.com", user.Profile.Email);
			Assert.Equal(LoginProvider.Quavero, run.Resolve<ILoginService>().LoginProvider);
		}

		[Fact]
		public async Task Facebook_native_login_signs_the_user_in_and_its_notice_and_errors_are_reported()
		{
			await using var run = await Run.StartAsync();
			var login = await run.OpenLogin();
			var button = await run.Main(() => ((Page)run.CurrentPage()).FindByName<FacebookLoginButton>("btnFacebookLogin"));

			// The "no Facebook" notice, logged as a Facebook event, and a failed native login reported.
			await run.Main(() => login.DoNotWantFBLoginCommand.Execute(null));
			await run.WaitFor(() => run.Alerts.Count == 1 ? "" : null);
			Assert.Equal(string.Format(QuaveroRes.OnlySupportFBLogin, QuaveroRes.WeWillNotPostAnything), run.Alerts[0]);
			// A failed native login is traced with its exception and the login error message.
			await run.Main(() => button.HandleLoginErrorCommand.Execute(new Exception("AccessToken is empty")));
			Assert.Contains(run.Trace, line => line.StartsWith("Facebook event: NotFB"));
			Assert.Contains(run.Trace, line => line.Contains("AccessToken is empty") && line.Contains("Message=" + QuaveroRes.LoginError));

			// The Facebook SDK hands the button's renderer a token, which the button passes on.
			var token = await run.ProviderToken("facebook", "bob@example.com", "Bob Stone");
			await run.Main(() => button.AfterLoginCommand.Execute(new LoginResult { ProviderAccessToken = token, Provider = LoginProvider.Facebook }));
			var user = await run.SignedIn<GuestMainViewModel>();
			Assert.Equal("bob@example.com", user.Profile.Email);
			Assert.Equal("Bob Stone", await run.Main(() => run.Drawer.UserName));
		}

		[Fact]
		public async Task Facebook_web_login_of_a_promoter_opens_the_promoter_view()
		{
			await using var run = await Run.StartAsync();
			var token = await run.ProviderToken("facebook", "pat@example.com", "Pat Promoter");
			// Pat signs in once at the backend so that a profile exists to make a promoter before
			// the app logs in.
			var (_, session) = await run.Backend.SendAsync(HttpMethod.Post, "/.auth/login/facebook", null, new JObject { ["access_token"] = token });
			await run.Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + session["user"]["userId"], (string)session["authenticationToken"],
				new JObject { ["UserType"] = (int)UserType.Promoter });

			var login = await run.OpenLogin();
			await run.Main(() => login.WebLogin.Execute("Facebook"));
			// The web login opens as a modal NavigationPage; this returns its page once it is on
			// top.
			var web = await run.WaitFor(() => run.App.MainPage.Navigation.ModalStack.LastOrDefault() is NavigationPage modal
				&& modal.CurrentPage.BindingContext is WebLoginViewModel ? (ContentPage)modal.CurrentPage : null);

			// The browser loads the page's address at the backend, which signs Pat in at the provider and sends it on to
			// its "done" page with the session.
			var webView = (CustomWebView)web.Content;
			var address = await run.Main(() => ((UrlWebViewSource)webView.Source).Url);
			// Redirects are not followed, so the Location of the first response can be read.
			using var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
			var done = (await browser.GetAsync(address)).Headers.Location;
			Assert.StartsWith(run.Backend.Url + "/.auth/login/done#token=", done.OriginalString);
			// This raises the navigated event the web view would raise on reaching the done page,
			// whose address carries the session after "#token=".
			await run.Main(() => ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, done.OriginalString, WebNavigationResult.Success)));

			var user = await run.SignedIn<PromoterMainViewModel>();
			Assert.Equal("pat@example.com", user.Profile.Email);
			// GuestMode is only the default returned when no mode is stored.
			Assert.Equal(AppMode.PromoterMode, run.App.GetSetting(AppSettings.AppMode, AppMode.GuestMode));
		}

		[Fact]
		public async Task Google_login_signs_the_user_in_as_a_guest()
		{
			await using var run = await Run.StartAsync();
			// The account is static, so it is cleared in the finally block for the tests that
			// follow.
			OAuth2Authenticator.StandInAccount = new Account();
			OAuth2Authenticator.StandInAccount.Properties["access_token"] = await run.ProviderToken("google", "gil@example.com", "Gil Green");
			OAuth2Authenticator.StandInAccount.Properties["id_token"] = "id-token";
			OAuth2Authenticator.StandInAccount.Properties["refresh_token"] = "refresh-token";
			try
			{
				var login = await run.OpenLogin();
				await run.Main(() => login.GoogleLoginCommand.Execute(null));
				var google = await run.Shown<GoogleLoginViewModel>();
				await run.Main(() => google.GoogleLoginCommand.Execute(null));

				await run.SignedIn<GuestMainViewModel>();
				Assert.Equal("Gil Green", await run.Main(() => run.Drawer.UserName));
				Assert.Equal("refresh-token", run.App.GetSetting<string>(AppSettings.RefreshToken));
			}
			finally
			{
				OAuth2Authenticator.StandInAccount = null;
			}
		}

		[Fact]
		public async Task After_an_email_login_a_guest_applies_for_promoter_access_and_as_an_admin_switches_to_promoter_mode_after_the_terms()
		{
			await using var run = await Run.StartAsync();
			var (token, userId) = await run.Backend.LoginAsync("pia@example.com");
			await run.Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + userId, token, new JObject { ["PhoneNumber"] = "+447911123456", ["IsPushNotificationsEnabled"] = true });
			await run.LogIn(await run.OpenQuaveroLogin(), "pia@example.com", "secret");
			await run.SignedIn<GuestMainViewModel>();
			// Single throws if the drawer has no item, or more than one, with that name.
			Task Tap(string item) => run.Main(() => run.Drawer.SelectedMenuItem = run.Drawer.MenuItems.Single(i => i.DisplayName == item));

			await Tap("ApplyForPromoterAccess");
			var clubs = await run.Shown<ClubMultiSelectionViewModel>();
			var club = await run.WaitFor(() => clubs.IsBusy ? null : clubs.SelectableItems?.FirstOrDefault());
			await run.Main(() => { clubs.SelectableSelectedItem = club; clubs.Done.Execute(null); });
			await run.Shown<SendFeedbackViewModel>();

			// The server's admin makes her an admin; the drawer's refresh shows her the switch.
			await run.Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + userId, token, new JObject { ["UserType"] = (int)UserType.Admin });
			await run.Main(() => run.Drawer.Refresh.Execute(null));
			// The switch only appears after the drawer's refresh has read the new user type.
			await run.WaitFor(() => run.Drawer.MenuItems.FirstOrDefault(i => i.DisplayName == "SwitchFromGuestMode"));
			await Tap("SwitchFromGuestMode");
			var terms = await run.WaitFor(() => run.Navigation.CurrentModalViewModel as PromoterTermsViewModel);
			await run.Main(() => terms.AcceptCommand.Execute(null));
			await run.SignedIn<PromoterMainViewModel>();
			Assert.DoesNotContain(QuaveroRes.PromoterSuggestLogoutMessage, run.Alerts);
		}

		[Fact]
		public async Task A_second_start_restores_the_session_and_renews_a_token_about_to_expire()
		{
			await using var run = await Run.StartAsync();
			await run.LogIn(await run.OpenQuaveroLogin(), "dan@example.com", "secret");
			var user = await run.SignedIn<GuestMainViewModel>();

			// The stored session's token expires in 30 seconds: the start renews it with the stored login.
			var parts = run.App.GetSetting<string>(AppSettings.AzureAccessToken).Split('.');
			// The payload is base64url without padding; it is mapped back to base64 and padded to
			// a multiple of 4, so a length of 10 becomes (10 + 3) / 4 * 4 = 12 with two "=".
			var payload = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(parts[1].Replace('-', '+').Replace('_', '/').PadRight((parts[1].Length + 3) / 4 * 4, '='))));
			payload["exp"] = DateTimeOffset.UtcNow.AddSeconds(30).ToUnixTimeSeconds();
			// The payload is encoded back to base64url without padding; the first and third parts
			// are kept as they were.
			var expiring = parts[0] + "." + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload.ToString(Newtonsoft.Json.Formatting.None))).TrimEnd('=').Replace('+', '-').Replace('/', '_') + "." + parts[2];
			run.App.SetSetting(AppSettings.AzureAccessToken, expiring);

			// The restart reads the session from the stored settings, as a second start would.
			await run.RestartAsync();
			var restored = await run.SignedIn<GuestMainViewModel>();
			Assert.Equal(user.Id, restored.Id);
			var renewed = run.App.GetSetting<string>(AppSettings.AzureAccessToken);
			Assert.NotEqual(expiring, renewed);
			// The renewed token must be accepted by the backend.
			Assert.Equal(200, (await run.Backend.SendAsync(HttpMethod.Get, "/tables/User/me", renewed)).Status);
		}

		[Fact]
		public async Task Login_registers_the_device_for_push_and_logout_from_settings_unregisters_it_clears_the_session_and_shows_the_guest_view()
		{
			await using var run = await Run.StartAsync();
			await run.LogIn(await run.OpenQuaveroLogin(), "eve@example.com", "secret");
			var user = await run.SignedIn<GuestMainViewModel>();
			var registration = await run.WaitFor(() => run.Backend.Server.Records("PushRegistration").SingleOrDefault());
			Assert.Equal((user.Id, run.App.PushInstallationId), ((string)registration["userId"], (string)registration["installationId"]));
			var loggedOut = 0;
			// Counts LoggedOut events, so a logout raised twice would show.
			run.App.LoggedOut += (sender, e) => loggedOut++;

			await run.Main(() => run.Drawer.GotoSettings.Execute(null));
			var settings = await run.Shown<SettingsViewModel>();
			await run.Main(() => settings.Logout.Execute(null));

			await run.SignedOut();
			Assert.Equal(1, loggedOut);
			// The registration is marked deleted rather than removed.
			Assert.True((bool?)run.Backend.Server.Records("PushRegistration").Single()["deleted"]);
			Assert.Null(run.App.GetSetting<string>(AppSettings.AzureAccessToken));
		}

		[Fact]
		public async Task A_suspended_account_is_refused_and_a_disabled_one_is_logged_out_by_its_next_sync()
		{
			await using var run = await Run.StartAsync();
			var (token, userId) = await run.Backend.LoginAsync("sue@example.com", "secret");
			// IsSuspended holds the reason, and that text is the alert shown at login.
			await run.Backend.SendAsync(new HttpMethod("PATCH"), "/tables/UserProfile/" + userId, token, new JObject { ["IsSuspended"] = "Spam" });
			await run.LogIn(await run.OpenQuaveroLogin(), "sue@example.com", "secret");
			await run.WaitFor(() => run.Alerts.Contains("Spam") ? "" : null);
			await run.SignedOut();

			// The account is disabled (its User row deleted) while its owner is signed in: the next push logs out, and
			// the login is then disabled.
			(token, userId) = await run.Backend.LoginAsync("dee@example.com", "secret");
			await run.LogIn(await run.OpenQuaveroLogin(), "dee@example.com", "secret");
			await run.SignedIn<GuestMainViewModel>();
			await run.Backend.SendAsync(HttpMethod.Delete, "/tables/User/" + userId, token);
			await run.Main(() => run.Drawer.Refresh.Execute(null));
			// The refresh sync finds the User row gone and signs her out.
			await run.SignedOut();

			await run.LogIn(await run.OpenQuaveroLogin(), "dee@example.com", "secret");
			var main = await run.Shown<MainLoginViewModel>();
			// Waits until the login screen shows its login button again after the refused attempt.
			await run.WaitFor(() => main.LoginButtonVisible ? null : "");
			Assert.Null(run.App.CurrentUser);
		}

		/// <summary>The backend and the app (started as the host starts it, with a city picked), and the alerts shown.</summary>
		sealed class Run : AppSession
		{
			readonly TraceLines _trace = new TraceLines();

			/// <summary>
			/// The copy is taken while holding the list's lock, so an alert added meanwhile does
			/// not change the copy being read.
			/// </summary>
			public List<string> Alerts { get { lock (Shown()) return Shown().ToList(); } }
			public List<string> Trace => _trace.Lines;

			public static async Task<Run> StartAsync()
			{
				var run = new Run { Backend = await BackendFixture.StartAsync() };
				// On a first start the app asks for a city before anything else.
				await run.RestartAsync();
				var cities = await run.Shown<InitialCitySelectionViewModel>();
				var (_, all) = await run.Backend.SendAsync(HttpMethod.Get, "/tables/City", null);
				var london = all.First(c => (string)c["Name"] == "London").ToObject<City>();
				await run.Main(() => cities.ItemTapped.Execute(london));
				await run.WaitFor(() => run.MainViewModel() as NonLoggedGuestMainViewModel);
				return run;
			}

			public async Task RestartAsync()
			{
				await StartApp();
				// What Android's platform does and the host does not: alerts show on the main page, whichever it is.
				await Main(() =>
				{
					// Set on the current main page and on every later one, because the main page
					// is replaced on login and logout.
					App.MainPage.IsPlatformEnabled = true;
					App.PropertyChanged += (sender, e) =>
					{
						if (e.PropertyName == nameof(Application.MainPage))
							App.MainPage.IsPlatformEnabled = true;
					};
				});
			}

			public Page CurrentPage()
			{
				// The page on top: inside the drawer's detail if there is one, then on top of its
				// navigation stack.
				var detail = (App.MainPage as MasterDetailPage)?.Detail ?? App.MainPage;
				return (detail as NavigationPage)?.CurrentPage ?? detail;
			}

			public override object CurrentViewModel() => CurrentPage()?.BindingContext;

			/// <summary>
			/// The root page of the navigation stack, so pages pushed over the main view do not
			/// change it.
			/// </summary>
			public object MainViewModel() => (((App.MainPage as MasterDetailPage)?.Detail ?? App.MainPage) as NavigationPage)?.RootPage.BindingContext;

			/// <summary>The drawer's Login item, to the login screen.</summary>
			public async Task<MainLoginViewModel> OpenLogin()
			{
				await Main(() => Drawer.LoginCommand.Execute(null));
				return await Shown<MainLoginViewModel>();
			}

			/// <summary>The login screen's email entry tapped, to the email login.</summary>
			public async Task<QuaveroLoginViewModel> OpenQuaveroLogin()
			{
				await OpenLogin();
				await Main(() =>
				{
					// The email login is opened by tapping the label whose text is the Email
					// resource.
					var email = ((Page)CurrentPage()).Descendants().OfType<ExtendedLabel>().Single(label => label.Text == QuaveroRes.Email);
					email.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(email);
				});
				return await Shown<QuaveroLoginViewModel>();
			}

			/// <summary>Fills in the email login and taps its button; returns on its alert or once it has closed.</summary>
			public async Task LogIn(QuaveroLoginViewModel login, string email, string password)
			{
				// Only an alert shown after this count ends the wait.
				var alerts = Alerts.Count;
				await Main(() =>
				{
					login.Email = email;
					login.Password = password;
					login.LogInCommand.Execute(null);
				});
				// Returns on a new alert or once the email login is no longer the current screen.
				await WaitFor(() => Alerts.Count > alerts || !(CurrentViewModel() is QuaveroLoginViewModel) ? "" : null);
			}

			/// <summary>The main view T with the signed-in user, who is also the drawer's.</summary>
			public async Task<User> SignedIn<T>() where T : class
			{
				await WaitFor(() => MainViewModel() as T);
				var user = await WaitFor(() => App.CurrentUser);
				// The drawer must hold the same user object as the app.
				Assert.Same(user, await Main(() => Drawer.CurrentUser));
				return user;
			}

			/// <summary>Back on the view of a guest who has not signed in.</summary>
			public async Task SignedOut()
			{
				await WaitFor(() => App.CurrentUser == null ? MainViewModel() as NonLoggedGuestMainViewModel : null);
				Assert.Null(await Main(() => Drawer.CurrentUser));
			}

			/// <summary>A token the stand-in provider (facebook or google) issues to the user who signs in there.</summary>
			public async Task<string> ProviderToken(string provider, string email, string name)
			{
				var (_, body) = await Backend.SendAsync(HttpMethod.Post, $"/.auth/stand-in/{provider}/token", null, new JObject { ["email"] = email, ["name"] = name });
				return (string)body["access_token"];
			}

			public override async ValueTask DisposeAsync()
			{
				// The trace is disposed before the base session is.
				_trace.Dispose();
				await base.DisposeAsync();
			}
		}
	}
}
