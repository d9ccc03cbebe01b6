using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class RateThePromoterPage : QuaveroPage
    {
        public RateThePromoterPage()
        {
            // Applies the XAML: creates the QuestionForm and sets StyleId to SurveyPage.
            InitializeComponent();
        }
    }
}
