using Quavero.Enum;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LateBookingPage : QuaveroPage
	{
		public LateBookingPage()
		{
			// Builds the XAML layout; the button's command binds to GoToBed on the BindingContext.
			InitializeComponent();
		}
	}
}
