using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    public partial class NewGroupItemTemplate : ContentView
    {
        public NewGroupItemTemplate()
        {
            // Builds the XAML tree; bindings rely on an externally supplied BindingContext.
            InitializeComponent();
        }
    }
}
