using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class GroupNoBoysPage : QuaveroPage
    {
        public GroupNoBoysPage()
        {
            // Builds the XAML layout, whose two buttons bind to view-model commands.
            InitializeComponent();
        }
    }
}
