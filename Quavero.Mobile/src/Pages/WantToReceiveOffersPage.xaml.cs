using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class WantToReceiveOffersPage : QuaveroPage
    {
        public WantToReceiveOffersPage()
        {
            // Each button passes its own display text as the command parameter.
            InitializeComponent();
        }
    }
}
