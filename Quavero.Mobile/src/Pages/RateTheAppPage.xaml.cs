using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateTheAppPage : QuaveroPage
    {
        public RateTheAppPage()
        {
            // Builds the XAML controls; bindings stay empty until a BindingContext is assigned.
            InitializeComponent();
        }
    }
}
