using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Header of a group in a grouped list: the group's Key, already formatted as text.
    /// </summary>
    public class GroupHeaderTemplate : ContentView
    {
        public GroupHeaderTemplate()
            : this(null)
        {
        }

        /// <summary>
        /// The Key shown with keyFormat (null: as it is).
        /// </summary>
        protected GroupHeaderTemplate(string keyFormat)
        {
            Padding = new Thickness(8);
            SetDynamicResource(BackgroundColorProperty, "AccentColor");

            var key = new ExtendedLabel
            {
                FontSize = 20,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            key.SetBinding(Label.TextProperty, new Binding("Key", stringFormat: keyFormat));
            Content = key;
        }
    }
}
