using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A club night in the What's On list: the night's picture, with its title and the club's name
    /// across the bottom.
    /// </summary>
    public class ClubListingItemTemplate : ContentView
    {
        public ClubListingItemTemplate()
        {
            var image = new CustomCachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            image.SetBinding(CachedImage.SourceProperty, "ClubPicture");

            var title = new ExtendedLabel
            {
                FontSize = 20,
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            title.SetBinding(Label.TextProperty, "Title");

            var club = new Label
            {
                FontSize = 14,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            club.SetDynamicResource(Label.TextColorProperty, "DesignTextColor");
            club.SetBinding(Label.TextProperty, "Location.Name");

            var caption = new StackLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.6),
                Padding = new Thickness(8, 4),
                Spacing = 0,
                VerticalOptions = LayoutOptions.End,
                Children = { title, club }
            };

            Content = new Grid { Children = { image, caption } };
        }
    }
}
