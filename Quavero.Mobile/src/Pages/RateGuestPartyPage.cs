using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class RateGuestPartyPage : QuaveroPage
	{
		public RateGuestPartyPage()
		{
			// Builds the XAML; its bindings resolve against a BindingContext not set here.
			InitializeComponent();
		}
	}
}
