using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Quavero.Res;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreYouGoingPage : QuaveroPage
    {
        public AreYouGoingPage()
        {
            // Builds the XAML QuestionForm that holds the question content.
            InitializeComponent();

            // Only this survey page hides the back button, so the guest has no back step out of
            // it.
            NavigationPage.SetHasBackButton(this, false);
        }
    }
}
