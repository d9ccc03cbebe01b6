using Xamarin.Forms;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages
{
    public partial class GroupWherePage : QuaveroPage
    {
        public GroupWherePage()
            : base()
        {
            // Builds the venue lists and Next button declared in the XAML.
            this.InitializeComponent();
        }
    }
}
