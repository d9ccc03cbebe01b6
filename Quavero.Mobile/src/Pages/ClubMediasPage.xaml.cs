using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClubMediasPage : QuaveroPage
	{
		public ClubMediasPage()
		{
			// MediaGallery stays null until InitializeComponent builds the XAML tree.
			InitializeComponent();
		}
	}
}
