using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class WhySurveyFeedbackPage : QuaveroPage
	{
		public WhySurveyFeedbackPage()
		{
			// Builds the XAML controls; the finish button's enabled state tracks bound
			// FeedbackText.
			this.InitializeComponent ();
		}
	}
}
