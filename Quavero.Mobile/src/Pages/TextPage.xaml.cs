using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TextPage : QuaveroPage
	{
		public TextPage()
		{
			// Loads the compiled XAML; without it the page shows no content.
			InitializeComponent();
		}
	}
}
