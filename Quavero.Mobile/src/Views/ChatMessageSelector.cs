using Quavero.DTO.Responses;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Picks the right-hand bubble for the signed-in user's own messages and the left-hand bubble,
    /// with the sender's avatar and name, for everyone else's.
    /// </summary>
    public class ChatMessageSelector : DataTemplateSelector
    {
        private readonly DataTemplate _ownMessageTemplate = new DataTemplate(typeof(ChatRightMessageItemTemplate));
        private readonly DataTemplate _otherMessageTemplate = new DataTemplate(typeof(ChatLeftMessageItemTemplate));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var currentUserId = (Application.Current as IApp)?.CurrentUser?.Id;
            var message = item as ChatMessage;
            return message != null && currentUserId != null && message.FromUserId == currentUserId
                ? _ownMessageTemplate
                : _otherMessageTemplate;
        }
    }
}
