using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhySkipOfferPage : QuaveroPage
    {
        public WhySkipOfferPage()
        {
            // Builds the page's only content, a QuestionForm declared in the XAML; no other logic
            // here.
            InitializeComponent();
        }
    }
}
