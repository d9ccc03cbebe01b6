using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DidYouGoToClubPage : QuaveroPage
    {
        public DidYouGoToClubPage()
        {
            // Builds the shared XAML QuestionForm; this page adds no logic.
            InitializeComponent();
        }
	}
}
