using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectMultipleAnonymousPage : QuaveroPage
	{
		public SelectMultipleAnonymousPage()
		{
			// Builds the XAML view; its bindings expect a context exposing AddBoyOrGirl,
			// SelectableItems and SelectableSelectedItem.
			InitializeComponent();
		}
	}
}
