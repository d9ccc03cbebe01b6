using Autofac;
using Quavero.DTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class GroupConfirmationDatePage : QuaveroPage
    {
        public GroupConfirmationDatePage()
        {
			// Title, date and button bindings need a BindingContext, never set here.
			InitializeComponent();
        }
    }
}
