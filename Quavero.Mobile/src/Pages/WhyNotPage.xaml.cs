using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class WhyNotPage : QuaveroPage
    {


        public WhyNotPage()
        {
            // Without this call the QuestionForm declared in the XAML is never created.
            InitializeComponent();
        }
    }
}
