using Quavero.Enum;
using Quavero.Mobile.Behaviors;
using Quavero.Mobile.Views;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class TransactionDetailPage : QuaveroPage
	{
		/// <summary>
		/// Layout, bindings and commands live in the XAML; no code-behind logic.
		/// </summary>
        public TransactionDetailPage ()
		{
			// Loads the XAML layout; named elements stay null until this runs.
			InitializeComponent ();
        }
	}
}
