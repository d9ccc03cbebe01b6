using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PointsOfInterestPage : QuaveroPage
	{
		public PointsOfInterestPage()
		{
			// Compiled XAML layout is created here; nothing else happens in construction.
			InitializeComponent();
		}
	}
}
