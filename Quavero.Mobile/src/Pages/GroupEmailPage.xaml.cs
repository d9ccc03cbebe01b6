using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class GroupEmailPage : QuaveroPage
    {
        public GroupEmailPage()
        {
            // Builds the XAML controls; this constructor sets no BindingContext for their
            // bindings.
            InitializeComponent();
        }
    }
}
