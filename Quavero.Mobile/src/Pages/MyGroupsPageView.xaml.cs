using Xamarin.Forms;
using Xamarin.Forms.Xaml;



using Quavero.Res;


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
