namespace Quavero.Mobile.Services
{
    public interface IMediaDownloadService
    {
        /// <summary>
        /// Takes a URL and a title, not local bytes.
        /// </summary>
        void SaveMedia(string imageUrl, string title);
    }
}
