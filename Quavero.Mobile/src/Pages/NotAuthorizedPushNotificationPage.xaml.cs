using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class NotAuthorizedPushNotificationPage : QuaveroPage
    {
        public NotAuthorizedPushNotificationPage()
        {
            // Loads XAML whose QuestionText and OkCommand bindings resolve against this page's
            // BindingContext.
            InitializeComponent();
        }
    }
}
