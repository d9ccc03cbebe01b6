using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupPayForTablePage : QuaveroPage
    {
        public GroupPayForTablePage()
        {
            // Builds the XAML layout, whose bindings expect Title, TableBookingRequiredPayment and
            // PayNowCommand.
            InitializeComponent();
        }
    }
}
