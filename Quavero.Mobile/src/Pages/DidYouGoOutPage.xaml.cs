using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages
{
    public partial class DidYouGoOutPage : QuaveroPage
    {
        public DidYouGoOutPage()
        {
            InitializeComponent();
            // Removes the navigation bar's back button for this survey page.
            NavigationPage.SetHasBackButton(this, false);
        }
    }
}
