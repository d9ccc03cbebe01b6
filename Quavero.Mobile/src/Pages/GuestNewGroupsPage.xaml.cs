using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuestNewGroupsPage : QuaveroPage
    {
        public GuestNewGroupsPage()
        {
            // Loads the XAML; throws at load if the ThemeColor resource cannot be found.
            InitializeComponent();
        }
    }
}
