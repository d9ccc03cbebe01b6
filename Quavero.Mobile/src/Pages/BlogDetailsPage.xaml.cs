using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BlogDetailsPage : QuaveroPage
	{
		public BlogDetailsPage()
		{
			// Builds the XAML layout; MainGrid stays null until this returns.
			InitializeComponent();
		}
	}
}
