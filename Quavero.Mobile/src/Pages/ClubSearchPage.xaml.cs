using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClubSearchPage : QuaveroPage
	{
		public ClubSearchPage()
		{
			// Loads the XAML; the new-club button shows only while IsPromoter binds true.
			InitializeComponent();
		}
	}
}
