using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    public partial class ChatRightMessageItemTemplate : ViewCell
    {
        public ChatRightMessageItemTemplate()
        {
            // Builds the XAML layout; avatar and DeliveryIcon are null before this call.
            InitializeComponent();
        }
    }
}
