namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// Adds no members to ChatPage; its constructor only runs ChatPage's.
    /// </summary>
    public class OfferChatPage : ChatPage
    {
        public OfferChatPage()
        {
        }
    }
}
