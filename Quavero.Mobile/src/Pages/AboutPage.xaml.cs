using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class AboutPage : QuaveroPage
    {
        public AboutPage()
        {
            // Loads the layout from AboutPage.xaml; the page stays empty until this runs.
            InitializeComponent();
        }
    }
}
