using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Header of a group keyed by a date: the Key as weekday, day and month, e.g. "Friday 3 May".
    /// </summary>
    public class GroupHeaderDateTemplate : ContentView
    {
        public GroupHeaderDateTemplate()
        {
            Padding = new Thickness(8);
            SetDynamicResource(BackgroundColorProperty, "AccentColor");

            var key = new ExtendedLabel
            {
                FontSize = 20,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            key.SetBinding(Label.TextProperty, new Binding("Key", stringFormat: "{0:dddd d MMMM}"));
            Content = key;
        }
    }
}
