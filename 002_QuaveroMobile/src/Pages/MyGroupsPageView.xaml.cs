using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Quavero.Mobile.Views.Party;
using Quavero.Mobile.Data;

using Quavero.Res;

using Group = Quavero.DTO.Group;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MyGroupsPage : QuaveroPage
	{
        public MyGroupsPage ()
		{
            // Loads the compiled XAML; its bindings stay unresolved until BindingContext is set.
            InitializeComponent();
        }
    }
}
