using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClubUpcomingEventsPage : QuaveroPage
	{
		public ClubUpcomingEventsPage()
		{
			// MainListView stays null until InitializeComponent builds the XAML tree.
			InitializeComponent();
		}
	}
}
