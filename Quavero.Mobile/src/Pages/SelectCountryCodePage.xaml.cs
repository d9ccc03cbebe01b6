using Quavero.Mobile.Views;
using Quavero.Mobile.Gestures;
using Quavero.Res;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCountryCodePage : QuaveroPage
    {
        public SelectCountryCodePage()
        {
            // Builds the XAML layout; CommandLabel and its bindings exist only after this call.
            InitializeComponent();
        }
    }
}
