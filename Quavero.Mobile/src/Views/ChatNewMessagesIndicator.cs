using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Round badge with the number of unread chat messages. The badge shows only while
    /// NewMessages is above zero; the view's own IsVisible is left to its bindings.
    /// </summary>
    public class ChatNewMessagesIndicator : ContentView
    {
        private readonly Grid _badge;
        private readonly Label _count;

        public static readonly BindableProperty NewMessagesProperty =
            BindableProperty.Create(nameof(NewMessages), typeof(int), typeof(ChatNewMessagesIndicator), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((ChatNewMessagesIndicator)bindable).Refresh());

        public ChatNewMessagesIndicator()
        {
            _count = new Label
            {
                FontSize = 10,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            _badge = new Grid
            {
                Children =
                {
                    new BoxView { Color = Color.Red, CornerRadius = 10 },
                    _count
                }
            };
            Content = _badge;
            Refresh();
        }

        public int NewMessages
        {
            get { return (int)GetValue(NewMessagesProperty); }
            set { SetValue(NewMessagesProperty, value); }
        }

        private void Refresh()
        {
            _count.Text = NewMessages.ToString(CultureInfo.CurrentCulture);
            _badge.IsVisible = NewMessages > 0;
        }
    }
}
