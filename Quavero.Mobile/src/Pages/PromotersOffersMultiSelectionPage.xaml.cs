using Xamarin.Forms;
using Quavero.DTO;

namespace Quavero.Mobile.Pages
{
	public partial class PromotersOffersMultiSelectionPage : QuaveroPage
	{
		public PromotersOffersMultiSelectionPage ()
		{
			// Builds the XAML list, whose bindings read GroupedItems from BindingContext.
			InitializeComponent ();
		}
	}
}
