using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class SelectMultiplePhoneContactsPage : QuaveroPage
	{
		public SelectMultiplePhoneContactsPage ()
		{
			// Loading the XAML resolves ThemeColor and invBoolConverter, so those resources must
			// already exist.
			InitializeComponent ();
		}
	}
}
