using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class ReferralQuestionPage : QuaveroPage
	{
		public ReferralQuestionPage() : base()
		{
			InitializeComponent();

			// Lets users return to the previous page from the navigation bar.
			NavigationPage.SetHasBackButton(this, true);
		}
	}
}
