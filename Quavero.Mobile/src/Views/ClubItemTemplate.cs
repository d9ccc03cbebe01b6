using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A club in a club list: its main picture with its name across the bottom.
    /// </summary>
    public class ClubItemTemplate : ContentView
    {
        public ClubItemTemplate()
        {
            var image = new CustomCachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            image.SetBinding(CachedImage.SourceProperty, "MainPicture");

            var name = new ExtendedLabel
            {
                FontSize = 20,
                TextColor = Color.White,
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.6),
                Padding = new Thickness(8, 4),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.End
            };
            name.SetBinding(Label.TextProperty, "Name");

            Content = new Grid { Children = { image, name } };
        }
    }
}
