using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class HowToPromotePage : QuaveroPage
    {
        public HowToPromotePage()
        {
            // Text and city selection come entirely from bindings on the view model.
            InitializeComponent();
        }
    }
}
