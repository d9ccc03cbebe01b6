using Quavero.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CityClubsPage : QuaveroPage
    {
        public CityClubsPage()
        {
            // Builds the club list, empty-state labels and floating outing button declared in the
            // XAML.
            InitializeComponent();
        }
    }
}
