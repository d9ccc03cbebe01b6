using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClubListingMultiSelectionPage : QuaveroPage
    {
        public ClubListingMultiSelectionPage()
        {
            // Builds the markup; each checkbox reaches its command through clubListView's
            // BindingContext.
            InitializeComponent();
        }
    }
}
