using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class PromoterMakeOfferPage : QuaveroPage
	{
		public PromoterMakeOfferPage ()
		{
			// Builds the XAML layout; all behaviour comes from its bindings.
			InitializeComponent ();
		}
	}
}
