using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class RateTheClubPage : QuaveroPage
    {


        public RateTheClubPage()
        {
            // Loads the XAML, which creates this page's only child, a QuestionForm.
            InitializeComponent();
        }
    }
}
