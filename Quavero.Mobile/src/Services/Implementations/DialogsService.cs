/*
 * Shows alerts, questions, action sheets and one loading popup through Xamarin.Forms on whichever
 * page is on top. Each dialog call looks up CurrentPage when it runs, so a modal opened later
 * still gets the dialog. ShowLoading and HideLoading share the _loadingPage field: showing sets it
 * and hiding clears it, so a hide without a show does nothing.
 */
using System.Linq;
using System.Threading.Tasks;
using Quavero.Res;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Forms' alerts and action sheets, shown on the top page (the open modal, else the main page).
    /// The loading overlay is a popup with a spinner and the title.
    /// </summary>
    public class DialogsService : IDialogsService
    {
        /// <summary>
        /// Non-null only while the loading overlay is up.
        /// </summary>
        private PopupPage _loadingPage;

        /// <summary>
        /// The last entry of the modal stack is the top modal; with none open, LastOrDefault gives
        /// null and the main page is used.
        /// </summary>
        private static Page CurrentPage =>
            Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

        public void Alert(string message, string title = null, string closeButton = null)
        {
            // The alert's task is not awaited, so the caller goes on while the alert is still
            // showing.
            AlertAsync(message, title, closeButton);
        }

        public Task AlertAsync(string message, string title = null, string closeButton = null)
        {
            // DisplayAlert takes the title before the message, the reverse of this method's
            // parameters.
            return CurrentPage.DisplayAlert(title, message, closeButton ?? QuaveroRes.OK);
        }

        public Task<bool> QuestionAsync(string message, string title = null, string acceptButton = null, string cancelButton = null)
        {
            // Completes true for the accept button and false for cancel.
            return CurrentPage.DisplayAlert(title, message, acceptButton ?? QuaveroRes.Yes, cancelButton ?? QuaveroRes.No);
        }

        public Task<string> ActionMenu(string title, string cancel, string destruction, string[] items)
        {
            return CurrentPage.DisplayActionSheet(title, cancel, destruction, items);
        }

        /// <summary>
        /// A second call while the overlay is up keeps the first one.
        /// </summary>
        public void ShowLoading(string title)
        {
            if (_loadingPage != null)
                return;

            _loadingPage = new PopupPage
            {
                CloseWhenBackgroundIsClicked = false,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new ActivityIndicator { IsRunning = true },
                        new Label { Text = title, HorizontalTextAlignment = TextAlignment.Center }
                    }
                }
            };
            CurrentPage.Navigation.PushPopupAsync(_loadingPage);
        }

        public void HideLoading()
        {
            if (_loadingPage == null)
                return;

            // Cleared before the pop, so a ShowLoading right after builds a new overlay.
            _loadingPage = null;
            CurrentPage.Navigation.PopPopupAsync();
        }
    }
}
