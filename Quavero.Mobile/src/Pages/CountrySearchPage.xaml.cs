using Quavero.DTO;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class CountrySearchPage : QuaveroPage
    {
        public CountrySearchPage()
        {
            // Builds the XAML controls; their bindings resolve against the page's BindingContext.
            this.InitializeComponent();
        }
    }
}
