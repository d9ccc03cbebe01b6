using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class GroupWithoutInvitationPage : QuaveroPage
    {
        public GroupWithoutInvitationPage()
        {
            // Builds the XAML layout; its bindings resolve only once BindingContext is set.
            InitializeComponent();
        }
    }
}
