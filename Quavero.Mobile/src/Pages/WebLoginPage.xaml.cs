using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebLoginPage : QuaveroPage
	{
		/// <summary>
		/// Markup sends CurrentUrl only outward, reporting each address the web view reaches.
		/// </summary>
		public WebLoginPage()
		{
			InitializeComponent();
		}
	}
}
