using Quavero.Mobile.Views;
using Quavero.Res;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// The page of every chat, built in code: the messages, newest at the bottom, above a row with
    /// an add-image button, the message entry and a send button. It binds to the chat view model:
    /// Messages (through ChatRepeater), ItemTapped, LastMessageDescription, Refresh, IsRefreshing,
    /// Message (the text being typed, two-way), SendCommand, AddImageCommand and HideImageButton;
    /// the row is hidden when IsReadOnly (a chat's history).
    /// </summary>
    public abstract class ChatPage : QuaveroPage
    {
        protected ChatPage()
        {
            var messages = new ChatRepeater
            {
                IsPullToRefreshEnabled = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            messages.SetBinding(ChatRepeater.TappedCommandProperty, "ItemTapped");
            messages.SetBinding(ChatRepeater.LastMessageDescriptionProperty, "LastMessageDescription");
            messages.SetBinding(ListView.RefreshCommandProperty, "Refresh");
            messages.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");

            var imageIcon = new Label
            {
                FontFamily = FontAwesome.FontName,
                FontSize = 24,
                VerticalOptions = LayoutOptions.Center
            };
            imageIcon.SetDynamicResource(Label.TextProperty, "ImageIcon");
            imageIcon.SetDynamicResource(Label.TextColorProperty, "DesignTextColor");
            var imageButton = new ContentButton
            {
                Content = imageIcon,
                VerticalOptions = LayoutOptions.Center
            };
            imageButton.SetBinding(ContentButton.CommandProperty, "AddImageCommand");
            imageButton.Triggers.Add(new DataTrigger(typeof(ContentButton))
            {
                Binding = new Binding("HideImageButton"),
                Value = true,
                Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
            });

            var entry = new ChatEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            entry.SetBinding(Entry.TextProperty, new Binding("Message", BindingMode.TwoWay));
            entry.SetBinding(ChatEntry.SendCommandProperty, "SendCommand");
            entry.SetBinding(Entry.ReturnCommandProperty, "SendCommand");

            var sendButton = new Button
            {
                Text = QuaveroRes.Send,
                VerticalOptions = LayoutOptions.Center
            };
            sendButton.SetBinding(Button.CommandProperty, "SendCommand");

            var entryRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Children = { imageButton, entry, sendButton }
            };
            entryRow.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsReadOnly"),
                Value = true,
                Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
            });

            Content = new StackLayout
            {
                Spacing = 0,
                Children = { messages, entryRow }
            };
        }
    }
}
