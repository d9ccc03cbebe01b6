using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class GroupConfirmationPage : QuaveroPage
    {
        public GroupConfirmationPage()
        {
            // Bindings expect a context with the counts, the add/remove commands and
            // IsFemaleAdmin.
            InitializeComponent();
        }
    }
}
