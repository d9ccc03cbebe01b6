using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Res;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstagramQuestionPage : QuaveroPage
    {
        public InstagramQuestionPage()
        {
            // The same StyleId the referral-code survey page sets in its XAML is set here in code.
            this.StyleId = "SurveyPage";
            this.InitializeComponent();
        }
    }
}
