namespace Quavero.Mobile.Models
{
    public class VideoMediaStorageOptions
    {
    }
}
