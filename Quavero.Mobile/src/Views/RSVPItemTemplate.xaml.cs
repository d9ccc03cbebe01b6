using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UXDivers.Artina.Shared;
using Quavero.Res;

namespace Quavero.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RSVPItemTemplate : ContentView
    {
        public RSVPItemTemplate()
        {
            // Converters, styles and colours the XAML uses must be in application resources.
            InitializeComponent();
        }

    }
}
