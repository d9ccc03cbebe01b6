using Quavero.Mobile.Services;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class ThankYouPage : QuaveroPage
	{
		public ThankYouPage()
		{
			InitializeComponent();

			// Removes the navigation bar back arrow for this page only.
			NavigationPage.SetHasBackButton(this, false);
		}
	}
}
