using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuestOfferDetailPage : QuaveroPage
    {
        public GuestOfferDetailPage()
        {
            // Builds the XAML tree; MainGrid and BackgroundImg are null until this runs.
            InitializeComponent();
        }
    }
}
