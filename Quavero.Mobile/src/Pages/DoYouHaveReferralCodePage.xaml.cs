using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoYouHaveReferralCodePage : QuaveroPage
    {
        public DoYouHaveReferralCodePage()
        {
            // Loads the XAML, which sets StyleId to SurveyPage and hosts a QuestionForm.
            this.InitializeComponent();
        }
    }
}
