using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitialCitySelectionPage : QuaveroPage
    {
        public InitialCitySelectionPage()
        {
            InitializeComponent();

            // Hide the navigation bar; the XAML's own label shows the title.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
