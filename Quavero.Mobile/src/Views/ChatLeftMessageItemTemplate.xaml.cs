using Xamarin.Forms;
using Quavero.DTO;
using Quavero.Enum;

namespace Quavero.Mobile.Views
{
    public partial class ChatLeftMessageItemTemplate : ViewCell
    {
        public ChatLeftMessageItemTemplate()
        {
            // Builds the cell from its XAML; avatar and DeliveryIcon stay null until then.
            InitializeComponent();
        }
    }
}
