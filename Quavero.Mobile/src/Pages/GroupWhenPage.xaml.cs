using Quavero.Enum;
using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupWhenPage : QuaveroPage
    {
        public GroupWhenPage()
        {
            // Builds the compiled XAML; its bindings resolve against the assigned BindingContext.
            InitializeComponent();
        }
    }
}
