// Stands in for FFImageLoading.Forms' CachedImage: a view that loads its Source (a URL through the Forms platform
// services, a file, or a stream) through ImageService's caches, tries again up to RetryCount times, and reports
// IsLoading, Success, Error and Finish. Nothing is drawn: there is no platform renderer here.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CachedImage)bindable).ReloadImage());
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BindableProperty.Create(nameof(IsOpaque), typeof(bool), typeof(CachedImage), false);
        /// <summary>
        /// Placeholders are stored but never shown in this stub. The library's CachedImage shows
        /// LoadingPlaceholder while loading and ErrorPlaceholder after a failure.
        /// </summary>
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        /// <summary>
        /// The downsample settings are ignored in this stub, which keeps the full bytes. The
        /// library decodes the image at the smaller size.
        /// </summary>
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty DownsampleWidthProperty = BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleUseDipUnitsProperty = BindableProperty.Create(nameof(DownsampleUseDipUnits), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(CachedImage), false, BindingMode.TwoWay);
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 3);
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage), null);
        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), Cache.CacheType.All);

        int _loadVersion;

        public static bool FixedOnMeasureBehavior { get; set; } = true;
        public static bool FixedAndroidMotionEventHandler { get; set; } = true;

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
        public double DownsampleWidth { get => (double)GetValue(DownsampleWidthProperty); set => SetValue(DownsampleWidthProperty, value); }
        public double DownsampleHeight { get => (double)GetValue(DownsampleHeightProperty); set => SetValue(DownsampleHeightProperty, value); }
        public bool DownsampleUseDipUnits { get => (bool)GetValue(DownsampleUseDipUnitsProperty); set => SetValue(DownsampleUseDipUnitsProperty, value); }
        public bool IsLoading { get => (bool)GetValue(IsLoadingProperty); set => SetValue(IsLoadingProperty, value); }
        public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
        public TimeSpan? CacheDuration { get => (TimeSpan?)GetValue(CacheDurationProperty); set => SetValue(CacheDurationProperty, value); }
        public CacheType CacheType { get => (CacheType)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }

        public event EventHandler Success;
        public event EventHandler Error;
        public event EventHandler Finish;

        public static Task InvalidateCache(ImageSource source, CacheType cacheType, bool removeSimilar = false)
        {
            return InvalidateCache(KeyOf(source), cacheType, removeSimilar);
        }

        public static Task InvalidateCache(string key, CacheType cacheType, bool removeSimilar = false)
        {
            return ImageService.Instance.InvalidateCacheEntryAsync(key, cacheType, removeSimilar);
        }

        /// <summary>
        /// Loads Source again; a load still running for an earlier Source is dropped without events.
        /// </summary>
        public void ReloadImage()
        {
            _ = LoadAsync(++_loadVersion);
        }

        async Task LoadAsync(int version)
        {
            var source = Source;
            if (source == null)
            {
                IsLoading = false;
                return;
            }
            IsLoading = true;
            var key = KeyOf(source);
            var data = key == null ? null : ImageService.Instance.Get(key, CacheType);
            if (data == null)
            {
                // Attempts follow each other at once in this stub, unlike the library's
                // CachedImage, which waits RetryDelay between them.
                for (var attempt = 0; data == null && attempt <= RetryCount; attempt++)
                {
                    try
                    {
                        data = await FetchAsync(source);
                    }
                    catch (Exception)
                    {
                        // A failed attempt is tried again; after the last one, Error is raised.
                    }
                    if (version != _loadVersion)
                        return;
                }
                if (data != null && key != null)
                    ImageService.Instance.Put(key, data, CacheType, CacheDuration);
            }
            IsLoading = false;
            if (data != null)
                Success?.Invoke(this, EventArgs.Empty);
            else
                Error?.Invoke(this, EventArgs.Empty);
            Finish?.Invoke(this, EventArgs.Empty);
        }

        static async Task<byte[]> FetchAsync(ImageSource source)
        {
            Stream stream;
            switch (source)
            {
                case UriImageSource uri:
                    stream = await Device.PlatformServices.GetStreamAsync(uri.Uri, CancellationToken.None);
                    break;
                case FileImageSource file:
                    stream = File.OpenRead(file.File);
                    break;
                case StreamImageSource streamSource:
                    stream = await streamSource.Stream(CancellationToken.None);
                    break;
                default:
                    throw new NotSupportedException(source.GetType().Name);
            }
            using (stream)
            using (var copy = new MemoryStream())
            {
                await stream.CopyToAsync(copy);
                return copy.ToArray();
            }
        }

        // The cache key: a URL as it was written, or a file's path. Streams are not cached.
        static string KeyOf(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource uri:
                    return uri.Uri?.OriginalString;
                case FileImageSource file:
                    return file.File;
                default:
                    return null;
            }
        }
    }
}
