using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlFilePath("Pages/GroupWizard/GroupConfirmationPage.xaml")]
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
