using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class GroupAppContactsPage : QuaveroPage
    {
        public GroupAppContactsPage()
        {
            // The list and Next bindings need a BindingContext, not set here.
            InitializeComponent();
        }
    }
}
