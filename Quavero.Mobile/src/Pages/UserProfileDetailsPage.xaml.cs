using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class UserProfileDetailsPage : QuaveroPage
    {
        public UserProfileDetailsPage()
        {
            // Builds the XAML layout; MainGrid stays null until this runs.
            InitializeComponent();
        }
    }
}
