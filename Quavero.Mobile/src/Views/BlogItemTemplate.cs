using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A blog post in the blog list: its picture with the title across the bottom.
    /// </summary>
    public class BlogItemTemplate : ContentView
    {
        public BlogItemTemplate()
        {
            var image = new CustomCachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            image.SetBinding(CachedImage.SourceProperty, "ImageUrl");

            var title = new ExtendedLabel
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.6),
                Padding = new Thickness(8, 4),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                VerticalOptions = LayoutOptions.End
            };
            title.SetBinding(Label.TextProperty, "Title");

            Content = new Grid { Children = { image, title } };
        }
    }
}
