using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Res;

namespace Quavero.Mobile.Pages
{
	public partial class GroupTestingPage : QuaveroPage
	{
		public GroupTestingPage ()
		{
			// Loads the XAML; Title and CancelCommand come from BindingContext, not here.
			InitializeComponent ();
		}
	}
}
