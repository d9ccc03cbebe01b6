using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages {
	public partial class SpendPage : QuaveroPage {
		public SpendPage () {
			// Builds the XAML layout; its bindings need a BindingContext, never set here.
			InitializeComponent ();
		}
	}
}
