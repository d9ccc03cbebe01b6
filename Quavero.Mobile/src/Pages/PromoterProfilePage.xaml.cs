using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoterProfilePage : QuaveroPage
    {
        public PromoterProfilePage()
        {
            // The header, the promoter's events by date and the chat button, all bound to the
            // promoter's profile view model.
            InitializeComponent();
        }
    }
}
