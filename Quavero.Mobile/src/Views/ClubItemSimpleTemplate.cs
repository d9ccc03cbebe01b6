using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A club on one line: its thumbnail and its name.
    /// </summary>
    public class ClubItemSimpleTemplate : ContentView
    {
        public ClubItemSimpleTemplate()
        {
            Padding = new Thickness(5, 0);

            var image = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                DownsampleHeight = 40,
                DownsampleUseDipUnits = true,
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            image.SetBinding(CachedImage.SourceProperty, "MainPictureThumbnail");

            var name = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center
            };
            name.SetBinding(Label.TextProperty, "Name");

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { image, name }
            };
        }
    }
}
