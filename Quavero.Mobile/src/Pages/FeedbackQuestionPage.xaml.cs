using Quavero.Mobile.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    public partial class FeedbackQuestionPage : QuaveroPage
	{
		public FeedbackQuestionPage ()
		{
			// Builds the XAML view; its bindings stay empty until a BindingContext is set.
			InitializeComponent ();	
		}
	}
}
