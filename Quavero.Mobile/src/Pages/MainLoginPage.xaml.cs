using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class MainLoginPage : QuaveroPage
    {
        public MainLoginPage()
        {
            InitializeComponent();
            // Navigation bar and back button stay shown, so users can leave sign-in.
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetHasNavigationBar(this, true);
        }
    }
}
