using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class ContactsListPage : QuaveroPage
	{
		public ContactsListPage()
		{
			// Builds the XAML view tree; its bindings resolve against the page's BindingContext.
			this.InitializeComponent();
		}
	}
}
