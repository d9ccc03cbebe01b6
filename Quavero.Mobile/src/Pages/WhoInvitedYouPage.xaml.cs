using Xamarin.Forms;

using Quavero.Res;


using FFImageLoading.Forms;

using Quavero.Enum;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages
{
	public partial class WhoInvitedYouPage : QuaveroPage
	{
		public WhoInvitedYouPage ()
		{
			InitializeComponent ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			if (BindingContext != null)
			{
				if (Device.RuntimePlatform == "Android")
				{
					var context = BindingContext;
					// Reassigning the same context would be ignored, so clearing it first forces
					// every binding to refresh.
					BindingContext = null;
					BindingContext = context;
				}
			}
		}
	}
}
