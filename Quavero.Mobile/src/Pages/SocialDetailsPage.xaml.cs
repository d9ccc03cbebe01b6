using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialDetailsPage : QuaveroPage
    {
        public SocialDetailsPage()
        {
            // Builds the shared XAML QuestionForm; this page adds no logic.
            InitializeComponent();
        }
	}
}
