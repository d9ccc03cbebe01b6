using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Quavero.Mobile.Pages
{
    public partial class SendFeedbackPage : QuaveroPage
    {
        public SendFeedbackPage()
        {
            InitializeComponent();
        }

        void FeedBackEditorFocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {

                var thickness = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<iOS>());
                scrollview.ScrollToAsync(0, 30, true);
                // Spacer makes room for the keyboard, minus the bottom safe-area inset: an inset
                // of 34 gives 166.
                keyboardArea.HeightRequest = 200 - thickness.Bottom;
            }
        }

        void FeedBackEditorUnfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Collapse the spacer so the layout regains its unfocused height.
                keyboardArea.HeightRequest = 0;
            }
        }
    }
}
