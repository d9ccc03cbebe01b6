using System;
using FFImageLoading;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Caching
{
	/// <summary>
	/// The image caches of FFImageLoading, which the image views load through.
	/// </summary>
	public class CachedImageService : ICachedImageService
	{
		/// <summary>
		/// Loads the image into the caches, as an image view showing it does.
		/// </summary>
		public void CacheImage(string urlToImage)
		{
			new CachedImage { Source = ImageSource.FromUri(new Uri(urlToImage)) };
		}

		/// <summary>
		/// The next image view showing an image loads it again (from the disk cache, or the
		/// network when that entry was evicted too).
		/// </summary>
		public void InvalidateMemoryCache()
		{
			ImageService.Instance.InvalidateMemoryCache();
		}
	}
}
