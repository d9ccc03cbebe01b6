using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Quavero.DTO.Responses;
using Quavero.Mobile.Views;
using Telerik.XamarinForms.Input;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditClubPage : QuaveroPage
    {
        public AddEditClubPage()
        {
            // Builds the XAML controls; named fields like PriceList stay null before this call.
            InitializeComponent();
        }
    }
}
