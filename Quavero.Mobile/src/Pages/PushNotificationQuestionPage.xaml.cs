using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class PushNotificationQuestionPage : QuaveroPage
    {
        public PushNotificationQuestionPage()
        {
            // Builds the XAML content, the shared QuestionForm; must run before any child is
            // touched.
            InitializeComponent();
        }
    }
}
