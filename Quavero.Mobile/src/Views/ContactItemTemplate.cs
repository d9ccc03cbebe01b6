using FFImageLoading.Forms;
using Quavero.Mobile.Converters;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A contact (a friendship) in the contacts list: the friend's avatar and full name, and the
    /// number of unread chat messages from them.
    /// </summary>
    public class ContactItemTemplate : ContentView
    {
        public ContactItemTemplate()
        {
            Padding = new Thickness(10, 5);

            var avatar = new AvatarImage { VerticalOptions = LayoutOptions.Center };
            avatar.SetDynamicResource(StyleProperty, "AvatarSmall");
            avatar.SetBinding(CachedImage.SourceProperty, new Binding("Friend.Profile", converter: new ProfileImageConverter()));

            var name = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center
            };
            name.SetDynamicResource(Label.TextColorProperty, "InverseTextColor");
            name.SetBinding(Label.TextProperty, "Friend.Profile.FullName");

            var newMessages = new ChatNewMessagesIndicator
            {
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            newMessages.SetBinding(ChatNewMessagesIndicator.NewMessagesProperty, "CountNewMessages");

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { avatar, name, newMessages }
            };
        }
    }
}
