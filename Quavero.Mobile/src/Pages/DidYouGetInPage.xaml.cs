using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DidYouGetInPage : QuaveroPage
    {
        public DidYouGetInPage()
        {
			// Builds the XAML content, a single QuestionForm and nothing else.
			InitializeComponent();
        }
	}
}
