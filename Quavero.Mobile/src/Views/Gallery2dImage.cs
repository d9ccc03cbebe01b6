using System;
using System.Windows.Input;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    public class Gallery2dImage : CustomCachedImage
    {
        /// <summary>
        /// Bindings write through SetValue and skip the setter below, so this callback forwards the
        /// new value to it. The value is already stored by then, so the setter's equality check
        /// returns early.
        /// </summary>
        public static readonly BindableProperty FullImageUrlProperty = BindableProperty.Create(propertyName: "FullImageUrl", returnType: typeof(string), declaringType: typeof(Gallery2dImage), defaultValue: null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((Gallery2dImage)bindable).FullImageUrl = (string)newValue;
        });
        public string FullImageUrl
        {
            get => (string)GetValue(FullImageUrlProperty);
            set
            {
                if (string.Equals(FullImageUrl, value))
                    return;
                SetValue(FullImageUrlProperty, value);
                OnPropertyChanged();
            }
        }

        private static void OnFullImageUrlChanged(BindableObject bindable, string oldvalue, string newvalue) { }

        /// <summary>
        /// Bindings skip the setter, so Source is also assigned here, or a bound thumbnail would
        /// never start loading.
        /// </summary>
        public static readonly BindableProperty ThumbnailUrlProperty = BindableProperty.Create(propertyName: "ThumbnailUrl", returnType: typeof(string), declaringType: typeof(Gallery2dImage), defaultValue: null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((Gallery2dImage)bindable).ThumbnailUrl = (string) newValue;
            ((Gallery2dImage) bindable).Source = (string) newValue;
        });
        public string ThumbnailUrl
        {
            get => (string)GetValue(ThumbnailUrlProperty);
            set
            {
                if (string.Equals(ThumbnailUrl, value))
                    return;
                SetValue(ThumbnailUrlProperty, value);
                Source = ThumbnailUrl;
                OnPropertyChanged();
            }
        }
        public bool IsShowActivityIndicator { get { return isShowActivityIndicator; } set { if (isShowActivityIndicator == value) return; isShowActivityIndicator = value; OnPropertyChanged(); } }
        /// <summary>
        /// The spinner shows from the start until the first Success or Error.
        /// </summary>
        private bool isShowActivityIndicator = true;
        private bool isRefreshIndicator;
        public bool IsRefreshIndicator
        {
            get { return isRefreshIndicator; }
            set
            {
                if (isRefreshIndicator == value) return;
                isRefreshIndicator = value;
                OnPropertyChanged();
            }
        }

        private ICommand reloadImageCommand;

        public ICommand ReloadImageCommand
        {
            get { return reloadImageCommand; }
            set
            {
                if (Equals(reloadImageCommand, value))
                    return;
                reloadImageCommand = value;
                OnPropertyChanged();
            }
        }

        public Gallery2dImage()
        {
            LoadingPlaceholder = "PhotoPlaceHolderLoading.png";
            IsShowActivityIndicator = true;
            IsRefreshIndicator = false;

            // Runs after every load attempt. Only the thumbnail's finish starts the full image.
            // The full image finishes with a different URI, so this does not loop.
            Finish += (sender, e) =>
            {
                if (Source is UriImageSource image)
                {
                    if (image.Uri.AbsoluteUri == ThumbnailUrl)
                    {
                        // The loaded thumbnail becomes the placeholder, so it stays visible while
                        // the full photo downloads.
                        LoadingPlaceholder = ThumbnailUrl;
                        Source = FullImageUrl;
                    }
                }

            };

            Success += (sender, args) =>
            {
                IsShowActivityIndicator = false;
            };

            Error += (sender, args) =>
            {
                // On failure, the spinner is swapped for the retry control.
                IsShowActivityIndicator = false;
                IsRefreshIndicator = true;
            };

            ReloadImageCommand = new Command(() =>
            {
                // The flags are reset before reloading, so the next Success or Error sets them
                // again.
                IsShowActivityIndicator = true;
                IsRefreshIndicator = false;

                ReloadImage();
            });
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            try
            {
                var defaultMeasure = new SizeRequest();

                // Natural image size: on Android it is measured against the page size, on iOS
                // without limits.
                if (Device.RuntimePlatform == Device.Android)
                    defaultMeasure = base.OnMeasure(Application.Current.MainPage.Width, Application.Current.MainPage.Height);
                else if (Device.RuntimePlatform == Device.iOS)
                    defaultMeasure = base.OnMeasure(double.PositiveInfinity, double.PositiveInfinity);

                var imageAspect = defaultMeasure.Request.Width / defaultMeasure.Request.Height;

                // Keeps the image's aspect ratio. For a 400x300 image with width 200 and infinite
                // height, the height is 200*300/400 = 150.
                if (double.IsInfinity(heightConstraint))
                {
                    if (double.IsInfinity(widthConstraint))
                    {
                        widthConstraint = defaultMeasure.Request.Width;
                        heightConstraint = defaultMeasure.Request.Height;
                    }
                    else
                        heightConstraint = widthConstraint * defaultMeasure.Request.Height / defaultMeasure.Request.Width;

                }
                else if (double.IsInfinity(widthConstraint))
                    widthConstraint = heightConstraint * defaultMeasure.Request.Width / defaultMeasure.Request.Height;
                else
                {
                    var constraintAspect = widthConstraint / heightConstraint;
                    // The image is wider than the box, so width limits the scale. For 400x300 in
                    // 200x200, 4/3 >= 1 gives ratio 200/400 = 0.5, so the result is 200x150.
                    double ratio = (imageAspect >= constraintAspect) ? widthConstraint / defaultMeasure.Request.Width : heightConstraint / defaultMeasure.Request.Height;

                    widthConstraint = defaultMeasure.Request.Width * ratio;
                    heightConstraint = defaultMeasure.Request.Height * ratio;
                }
                var size = new Size(widthConstraint, heightConstraint);
                defaultMeasure = new SizeRequest(size);
                return defaultMeasure;
            }
            catch (Exception)
            {
                // Any exception here falls back to the default measure, for example when there is
                // no main page yet.
                return base.OnMeasure(widthConstraint, heightConstraint);
            }
        }
    }
}
