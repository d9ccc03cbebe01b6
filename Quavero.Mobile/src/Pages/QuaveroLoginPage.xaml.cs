using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuaveroLoginPage : QuaveroPage
    {
        public QuaveroLoginPage()
        {
            // Email, Password and LogInCommand bindings resolve only once BindingContext is set.
            InitializeComponent();
        }
    }
}
