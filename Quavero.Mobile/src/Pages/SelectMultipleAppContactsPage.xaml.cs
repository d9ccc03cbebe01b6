using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectMultipleAppContactsPage : QuaveroPage
	{
		public SelectMultipleAppContactsPage()
		{
			// Builds the XAML view; its bindings expect a context exposing SearchTerm,
			// SelectableItems and SelectableSelectedItem.
			InitializeComponent();
		}
	}
}
