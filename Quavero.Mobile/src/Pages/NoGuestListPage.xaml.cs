using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoGuestListPage : QuaveroPage
    {
        public NoGuestListPage()
        {
            // The button binds RequestGuestListCommand, so the BindingContext must expose that
            // command.
            InitializeComponent();
        }
    }
}
