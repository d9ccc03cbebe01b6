using System;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    public class CustomCachedImage : CachedImage
    {
        public CustomCachedImage()
        {
            // The same placeholder shows while loading and after a failed load.
            LoadingPlaceholder = "PhotoPlaceholder.png";
            ErrorPlaceholder = "PhotoPlaceholder.png";
            // One retry after a failed download before the error placeholder shows.
            RetryCount = 1;
            // Downloaded images stay in the disk cache for 60 days.
            CacheDuration = TimeSpan.FromDays(60);
            CacheType = CacheType.Disk;
        }
    }
}
