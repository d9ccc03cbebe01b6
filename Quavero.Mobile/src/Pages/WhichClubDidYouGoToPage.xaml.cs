using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhichClubDidYouGoToPage : QuaveroPage
    {
        public WhichClubDidYouGoToPage ()
        {
            // Builds a club list bound two-way to SelectedClub instead of QuestionForm.
            InitializeComponent ();
        }
	}
}
