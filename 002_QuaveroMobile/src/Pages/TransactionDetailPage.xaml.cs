using Quavero.Data;
using Quavero.Mobile.Auth;
using Quavero.Mobile.Data;
using Quavero.Mobile.Localisation;
using Quavero.Mobile.UI;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class TransactionDetailPage : QuaveroPage
	{
        public TransactionDetailPage ()
		{
			// Loads the XAML layout; named elements stay null until this runs.
			InitializeComponent ();
        }
	}
}
