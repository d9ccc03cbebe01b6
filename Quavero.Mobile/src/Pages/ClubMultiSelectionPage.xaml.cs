using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages
{
    public partial class ClubMultiSelectionPage : QuaveroPage
    {
        public ClubMultiSelectionPage()
        {
            // Builds the list from XAML; each row's check box updates its item's Selected value
            // two-way.
            InitializeComponent();
        }
    }
}
