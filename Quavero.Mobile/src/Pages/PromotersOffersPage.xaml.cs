using Xamarin.Forms;
using Quavero.Res;
using UXDivers.Artina.Shared;

namespace Quavero.Mobile.Pages
{
	public partial class PromotersOffersPage : QuaveroPage
	{
		public PromotersOffersPage ()
		{
			// Loads the XAML; its bindings expect GroupedItems, SelectedItem and IsRefreshing.
			InitializeComponent ();
		}
	}
}
