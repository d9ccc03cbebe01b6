using Quavero.DTO.Helpers;
using FFImageLoading.Forms;
using FFImageLoading.Cache;
using FFImageLoading;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Quavero.Mobile.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Evicts each profile's picture and thumbnail from the image caches. A null or empty list
        /// does nothing.
        /// </summary>
        public static async Task InvalidateCache(IList<String> userProfilesIds)
        {
            if (userProfilesIds == null || !userProfilesIds.Any())
                return;

            foreach (string i in userProfilesIds)
            {
                var profilePicture = ProfileMediaHelper.GetProfilePicture(i);

                // new Uri throws for a null or relative URL, which stops the loop for the
                // remaining ids.
                await CachedImage.InvalidateCache(new UriImageSource { Uri = new Uri(profilePicture.Url) }, CacheType.All, true);
                await CachedImage.InvalidateCache(new UriImageSource { Uri = new Uri(profilePicture.ThumbnailUrl) }, CacheType.All, true);
                // Each URL is invalidated both as a UriImageSource and as a plain string, through
                // CachedImage and ImageService, to cover both key forms.
                await CachedImage.InvalidateCache(profilePicture.Url, CacheType.All, true);
                await CachedImage.InvalidateCache(profilePicture.ThumbnailUrl, CacheType.All, true);
                await ImageService.Instance.InvalidateCacheEntryAsync(profilePicture.Url, CacheType.All, true);
                await ImageService.Instance.InvalidateCacheEntryAsync(profilePicture.ThumbnailUrl, CacheType.All, true);

                // The same calls are repeated with CacheType.Memory after the full pass.
                await CachedImage.InvalidateCache(new UriImageSource { Uri = new Uri(profilePicture.Url) }, CacheType.Memory, true);
                await CachedImage.InvalidateCache(new UriImageSource { Uri = new Uri(profilePicture.ThumbnailUrl) }, CacheType.Memory, true);
                await CachedImage.InvalidateCache(profilePicture.Url, CacheType.Memory, true);
                await CachedImage.InvalidateCache(profilePicture.ThumbnailUrl, CacheType.Memory, true);
                await ImageService.Instance.InvalidateCacheEntryAsync(profilePicture.Url, CacheType.Memory, true);
                await ImageService.Instance.InvalidateCacheEntryAsync(profilePicture.ThumbnailUrl, CacheType.Memory, true);
            }
        }

    }
}
