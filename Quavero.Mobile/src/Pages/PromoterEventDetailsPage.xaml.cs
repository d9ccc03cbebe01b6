using Quavero.Mobile.Views;
using Quavero.Res;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PromoterEventDetailsPage : QuaveroPage
	{
		public PromoterEventDetailsPage()
		{
			// Header and footer bind to the whole BindingContext, so all their content comes from
			// it.
			InitializeComponent();
		}
	}
}
