using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Crypto = Quavero.Mobile.Utils.Crypto;

namespace Quavero.Mobile.ViewModels
{
    public class QuaveroLoginViewModel : ViewModel
    {
        public QuaveroLoginViewModel(IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, System.StringComparison.Ordinal))
                    return;

                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                if (string.Equals(_password, value, System.StringComparison.Ordinal))
                    return;

                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public ICommand LogInCommand => new Xamarin.Forms.Command(async () =>
        {
            await LogIn();
        });

        /// <summary>
        /// The email is checked first, so only one alert is shown per attempt.
        /// </summary>
        private async Task LogIn()
        {
            if (!IsValidEmailAddress(this.Email))
            {
                await Dialogs.AlertAsync(QuaveroRes.EmailIsNotValid);
                return;
            }

            if (!IsValidPassword(this.Password))
            {
                await Dialogs.AlertAsync(QuaveroRes.PasswordIsNotValid);
                return;
            }

            var hash = Crypto.Hash(Password);
            var loginResult = new LoginResult()
            {
                ProviderAccessToken = Email + ";" +hash,
                Provider = LoginProvider.Quavero
            };

            // MainLoginViewModel is notified before this page is popped.
            Navigation.NotifyViewModel<MainLoginViewModel>(this, ViewModelNotificationType.LoginCompleted, loginResult);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// \A and \Z anchor the whole input. The domain needs at least one dot, and letter case is
        /// ignored through the option.
        /// </summary>
        private const string EmailPattern =
            "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";

        private static bool IsValidEmailAddress(string value)
        {
            return !string.IsNullOrWhiteSpace(value)
                   && Regex.IsMatch(value, EmailPattern, RegexOptions.IgnoreCase);
        }

        private static bool IsValidPassword(string value)
        {
            // The password needs at least 5 characters, so "abcd" fails. Whitespace-only input
            // also fails.
            return !string.IsNullOrWhiteSpace(value) &&
                   value.Length > 4;
        }
    }
}
