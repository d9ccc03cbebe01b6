using Quavero.Mobile.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyEventsPage : QuaveroPage
    {
        public MyEventsPage()
        {
            // Builds the list and empty-state views from the XAML; they don't exist before this
            // call.
            InitializeComponent();
        }
    }
}
