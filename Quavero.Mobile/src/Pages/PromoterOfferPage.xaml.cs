
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoterOfferPage : QuaveroPage
    {
        /// <summary>
        /// No BindingContext is set here, so all bindings stay empty until one is assigned.
        /// </summary>
        public PromoterOfferPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
