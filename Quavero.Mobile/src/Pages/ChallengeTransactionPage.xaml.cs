using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class ChallengeTransactionPage : QuaveroPage
	{
		public ChallengeTransactionPage()
		{
			// Loads the XAML; the submit button stays disabled while the bound IsReasonFilled is
			// false.
			InitializeComponent();
		}
	}
}
