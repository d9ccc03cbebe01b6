using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class NonUserProfileDetailPage : QuaveroPage
    {
        public NonUserProfileDetailPage()
        {
            // Builds the XAML layout; its bindings stay empty until a BindingContext is assigned.
            InitializeComponent();
        }
    }
}
