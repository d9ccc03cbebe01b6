using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Quavero.Mobile.Views;
using Quavero.Res;


namespace Quavero.Mobile.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class WhatsOnPage : QuaveroPage
	{
		public WhatsOnPage ()
		{
			// Builds the compiled XAML layout; MainListView is null until this runs.
			InitializeComponent ();
		}
	}
}
