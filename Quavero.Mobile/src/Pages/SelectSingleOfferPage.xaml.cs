using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class SelectSingleOfferPage : QuaveroPage
	{
		public SelectSingleOfferPage ()
		{
			// Builds the XAML list of the group's offers under their promoters; a tap picks one.
			InitializeComponent ();
		}
	}
}
