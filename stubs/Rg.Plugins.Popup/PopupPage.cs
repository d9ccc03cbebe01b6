// Stands in for Rg.Plugins.Popup's PopupPage: a page shown over the current page through PopupNavigation
// rather than through the navigation stacks.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        // The platform asks this when the background is tapped, and closes the popup when it answers true.
        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }
    }
}
