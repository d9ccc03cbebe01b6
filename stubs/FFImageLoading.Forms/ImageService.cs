// Stands in for FFImageLoading's ImageService: the image caches CachedImage loads through, one in memory and one
// on disk (a folder under the temp directory; an entry lasts for the cache duration it was stored with), and the
// eviction callers ask for (one entry, or the whole memory cache).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Cache;

namespace FFImageLoading
{
    public class ImageService
    {
        static readonly TimeSpan DefaultCacheDuration = TimeSpan.FromDays(30);

        readonly ConcurrentDictionary<string, byte[]> _memory = new ConcurrentDictionary<string, byte[]>();
        readonly string _diskFolder = Path.Combine(Path.GetTempPath(), "FFImageLoading");

        public static ImageService Instance { get; } = new ImageService();

        /// <summary>
        /// Evicts the entry stored under the key; with removeSimilar, also the memory entries whose key starts with it.
        /// </summary>
        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            if (cacheType != CacheType.Disk)
            {
                foreach (var stored in _memory.Keys.Where(k => k == key || (removeSimilar && k.StartsWith(key, StringComparison.Ordinal))).ToList())
                    _memory.TryRemove(stored, out _);
            }
            var path = DiskPath(key);
            if (cacheType != CacheType.Memory && File.Exists(path))
                File.Delete(path);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empties the memory cache; the disk cache is kept.
        /// </summary>
        public void InvalidateMemoryCache()
        {
            _memory.Clear();
        }

        internal byte[] Get(string key, CacheType cacheType)
        {
            if (cacheType != CacheType.Disk && _memory.TryGetValue(key, out var data))
                return data;
            var path = DiskPath(key);
            if (cacheType == CacheType.Memory || !File.Exists(path) || File.GetLastWriteTimeUtc(path) <= DateTime.UtcNow)
                return null;
            data = File.ReadAllBytes(path);
            if (cacheType != CacheType.Disk)
                _memory[key] = data;
            return data;
        }

        internal void Put(string key, byte[] data, CacheType cacheType, TimeSpan? duration)
        {
            if (cacheType != CacheType.Disk)
                _memory[key] = data;
            if (cacheType == CacheType.Memory)
                return;
            Directory.CreateDirectory(_diskFolder);
            var path = DiskPath(key);
            File.WriteAllBytes(path, data);
            // The file's write time holds the moment the entry expires.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow + (duration ?? DefaultCacheDuration));
        }

        string DiskPath(string key)
        {
            using (var sha = SHA1.Create())
                return Path.Combine(_diskFolder, string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(key)).Select(b => b.ToString("x2"))));
        }
    }
}
