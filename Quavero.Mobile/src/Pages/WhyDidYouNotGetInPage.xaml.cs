using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages
{
    public partial class WhyDidYouNotGetInPage : QuaveroPage
    {
        public WhyDidYouNotGetInPage()
        {
            // Loads the XAML; unlike DidYouGoOutPage, this page keeps its back button.
            InitializeComponent();
        }
    }
}
