using Quavero.Enum;
using Quavero.Mobile.Behaviors;
using Quavero.Mobile.Views;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class TransactionDetailPage : QuaveroPage
	{
		/// <summary>
		/// Layout, bindings and commands live in the XAML; no code-behind logic.
		/// </summary>
		public TransactionDetailPage ()
		{
			InitializeComponent ();
		}
	}
}
