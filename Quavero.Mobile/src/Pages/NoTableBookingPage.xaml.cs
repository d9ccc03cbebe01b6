using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoTableBookingPage : QuaveroPage
    {
        public NoTableBookingPage()
        {
            // The button binds RequestTableQuoteCommand (singular Quote), which the BindingContext
            // must expose.
            InitializeComponent();
        }
    }
}
