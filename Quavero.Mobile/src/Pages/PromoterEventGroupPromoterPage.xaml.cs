using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.DTO.Requests;
using Quavero.Enum;
using Polly;
using Quavero.DTO.Responses;
using Rg.Plugins.Popup.Services;
using Quavero.Mobile.Pages;
using Quavero.Res;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PromoterEventGroupPromoterPage : QuaveroPage
	{
		/// <summary>
		/// Bindings expect a BindingContext exposing Model, HasOffers and the commands; this
		/// constructor never sets one.
		/// </summary>
		public PromoterEventGroupPromoterPage()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
