using Quavero.Mobile.Views;
using Quavero.Res;

using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class CitySearchPage : QuaveroPage
	{
		public CitySearchPage()
		{
			// Builds the XAML layout, whose bindings expect Cities, Search, Refresh and
			// VoteForCity.
			InitializeComponent();
		}
	}
}
