using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClubListingsPage : QuaveroPage
    {
        public ClubListingsPage()
        {
            // Builds the markup; BindingContext must supply ClubListings and a settable
            // SelectedItem.
            InitializeComponent();
        }
    }
}
