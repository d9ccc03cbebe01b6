using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationItemTemplate : Grid
	{
		public NotificationItemTemplate ()
		{
			// Builds the avatar, message and date labels declared in the XAML.
			InitializeComponent ();
		}
	}
}
