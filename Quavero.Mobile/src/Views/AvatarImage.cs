using FFImageLoading.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A cached image of its own type, so the app's Avatar styles (their sizes) apply to it.
    /// </summary>
    public class AvatarImage : CachedImage
    {
    }
}
