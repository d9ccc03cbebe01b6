namespace Quavero.Mobile.Caching
{
	/// <summary>
	/// Caches images by URL and can clear the in-memory image cache.
	/// </summary>
	public interface ICachedImageService
    {
        void CacheImage(string urlToImage);

        void InvalidateMemoryCache();
    }
}
