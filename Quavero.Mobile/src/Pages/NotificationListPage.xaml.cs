using Quavero.Mobile.ViewModels;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class NotificationListPage : QuaveroPage
    {
        /// <summary>
        /// Sets no BindingContext, so XAML bindings stay empty until one is assigned.
        /// </summary>
        public NotificationListPage()
        {
            InitializeComponent();
        }
    }
}
