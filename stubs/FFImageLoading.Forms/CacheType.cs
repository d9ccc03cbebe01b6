// Stands in for FFImageLoading's FFImageLoading.Cache.CacheType: which of the image caches (memory, disk or both)
// an image is kept in or evicted from.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All
    }
}
