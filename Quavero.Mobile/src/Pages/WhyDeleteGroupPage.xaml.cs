using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class WhyDeleteGroupPage : QuaveroPage
	{
		public WhyDeleteGroupPage ()
		{
			// Builds the XAML content, a single QuestionForm; no binding context set here.
			this.InitializeComponent ();
		}
	}
}
