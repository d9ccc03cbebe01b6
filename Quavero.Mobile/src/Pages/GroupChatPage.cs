namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// All behaviour comes from ChatPage; nothing is overridden.
    /// </summary>
    public class GroupChatPage : Quavero.Mobile.Pages.ChatPage
    {
        /// <summary>
        /// The parameterless ChatPage constructor runs implicitly first.
        /// </summary>
        public GroupChatPage()
        {
        }

    }
}
