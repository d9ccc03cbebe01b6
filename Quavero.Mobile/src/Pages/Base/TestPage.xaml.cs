using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages.Base
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestPage : ContentPage
	{
		public TestPage()
		{
			// Loads the XAML page, which declares no content, so it renders empty.
			this.InitializeComponent();
		}

	}
}
