using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RefreshLabel : ContentView
	{
		public RefreshLabel ()
		{
			// Loads the XAML label; skipping it leaves this view empty.
			InitializeComponent ();
		}
	}
}
