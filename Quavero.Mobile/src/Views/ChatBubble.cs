using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Adds no members; it behaves exactly as a plain ViewCell.
    /// </summary>
    public class ChatBubble : ViewCell
    {
    }
}
