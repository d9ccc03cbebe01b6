using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class OffersPage : QuaveroPage
	{
		public OffersPage ()
		{
			// Builds the centred notice from OffersPage.xaml; without it the page is blank.
			InitializeComponent ();
		}
	}
}
