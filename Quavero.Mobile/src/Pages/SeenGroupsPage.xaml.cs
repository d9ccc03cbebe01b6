using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class SeenGroupsPage : QuaveroPage
    {
        public SeenGroupsPage()
        {
            // Builds the NewGroupList child; a missing ThemeColor resource throws here.
            InitializeComponent();
        }
    }
}
