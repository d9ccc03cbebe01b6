using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyDetailsPage : QuaveroPage
	{
		public MyDetailsPage()
		{
			// Must run before any access to elements declared in the XAML.
			InitializeComponent();
		}
	}
}
