using Xamarin.Forms;
using Quavero.Res;
using Xamarin.Forms.Xaml;
using UXDivers.Artina.Shared;
using FFImageLoading.Forms;

namespace Quavero.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupInEventItemTemplate : ContentView
	{
		public GroupInEventItemTemplate()
		{
			// Builds the compiled XAML, so named elements exist only after this call.
			InitializeComponent();
		}
	}
}
