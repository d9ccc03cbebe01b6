using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class UnseenGroupsPage : QuaveroPage
    {
        public UnseenGroupsPage()
        {
            // Loads the XAML, creating the NewGroupList and applying the ThemeColor background.
            InitializeComponent();
        }
    }
}
