using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// One cell of a photo grid: the media's thumbnail, filling the cell.
    /// </summary>
    public class ImageItemTemplate : ContentView
    {
        public ImageItemTemplate()
        {
            Padding = new Thickness(2);

            var image = new CustomCachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            image.SetBinding(CachedImage.SourceProperty, "ThumbnailUrl");
            Content = image;
        }
    }
}
