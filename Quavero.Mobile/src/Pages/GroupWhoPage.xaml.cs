using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class GroupWhoPage : QuaveroPage
    {
        public GroupWhoPage()
        {
            // Loads the XAML; its bindings stay empty until a BindingContext is assigned.
            InitializeComponent();
        }
    }
}
