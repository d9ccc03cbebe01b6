using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPersonPage : QuaveroPage 
    {
        public SocialPersonPage()
        {
            // Builds the layout defined in the XAML; must run before touching child views.
            InitializeComponent();
        }
    }
}
