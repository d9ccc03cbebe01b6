using Quavero.Res;
using Quavero.Mobile.Views;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class EventGroupDetailsPage : QuaveroPage
	{
		public EventGroupDetailsPage()
		{
			// Builds the XAML layout; named elements are unset until this runs.
			InitializeComponent();
		}
	}
}
