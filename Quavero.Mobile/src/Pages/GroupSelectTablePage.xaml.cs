using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupSelectTablePage : QuaveroPage
	{
		public GroupSelectTablePage ()
		{
			// Builds the XAML tree; every binding reads from the page's BindingContext.
			InitializeComponent ();
		}
	}
}
