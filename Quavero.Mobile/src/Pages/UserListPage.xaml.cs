using Quavero.DTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserListPage : QuaveroPage
    {
        public UserListPage()
        {
            // Builds the XAML list view, whose bindings resolve against BindingContext.
            InitializeComponent();
        }
    }
}
