using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using Autofac;

using Quavero.Enum;
using Quavero.Mobile.Droid.Renderers;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;
using Quavero.Mobile.Views;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Application = Xamarin.Forms.Application;
using Button = Xamarin.Forms.Button;
using ImageButton = Quavero.Mobile.Views.ImageButton;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(ImageButton), typeof(ImageButtonRenderer))]
namespace Quavero.Mobile.Droid.Renderers
{
    /// <summary>
    /// Draws the element's image as a compound drawable beside, above or below the text. While the
    /// button is disabled it shows DisabledSource.
    /// </summary>
    public class ImageButtonRenderer : ButtonRenderer
    {
        private ImageButton ImageButton
        {
            get
            {
                return (ImageButton)Element;
            }
        }

        /// <summary>
        /// This is async void, so the image is applied after base setup has returned. Exceptions
        /// are reported, not rethrown.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            try
            {
                base.OnElementChanged(e);

                if (Control != null)
                {
                    // One shared listener instance serves every image button.
                    Control.SetOnTouchListener(TouchListener.Instance.Value);
                }

                if (Element != null && Element.Font != Font.Default)
                {
                    if (Control != null) Control.Typeface = Element.Font.ToExtendedTypeface(Context);
                }

                if (Element != null && ImageButton.Source != null)
                {
                    await SetImageSourceAsync(Control, ImageButton);
                }
            }
            catch (Exception ex)
            {
                App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(ex, Severity.Error);
            }
        }

        /// <summary>
        /// On touch-down this copies the Forms element text into the native button when the view's
        /// tag is a ButtonRenderer. Returning false leaves the event to the button's own click
        /// handling.
        /// </summary>
        private class TouchListener : Java.Lang.Object, View.IOnTouchListener
        {
            private TouchListener()
            {

            }
            public bool OnTouch(View v, MotionEvent e)
            {
                if (v.Tag is ButtonRenderer button && e.Action == MotionEventActions.Down)
                {
                    button.Control.Text = button.Element.Text;
                }

                return false;
            }
            public static readonly Lazy<TouchListener> Instance = new Lazy<TouchListener>(() => new TouchListener());
        }

        private async Task SetImageSourceAsync(Android.Widget.Button targetButton, ImageButton model)
        {
            try
            {
                // A disabled button uses DisabledSource and falls back to Source when that is
                // null.
                var source = (model.IsEnabled ? model.Source : (model.DisabledSource ?? model.Source));

                using (var bitmap = await GetBitmapAsync(source)) // Bitmap automatically get disposed
                {
                    if (bitmap != null)
                    {
                        Drawable drawableImage = new BitmapDrawable(bitmap);
                        Drawable scaledDrawable = GetScaleDrawable(drawableImage, GetWidth(model.ImageWidthRequest), GetHeight(model.ImageHeightRequest));
                        Drawable drawableLeft = null;
                        Drawable drawableRight = null;
                        Drawable drawableTop = null;
                        Drawable drawableBottom = null;

                        // Gap in pixels between the image and the text.
                        targetButton.CompoundDrawablePadding = 10;

                        // Left and Right also move the text against the image. Top and Bottom keep
                        // the gravity. Any other value leaves all four null, which removes the
                        // image.
                        switch (model.Orientation)
                        {
                            case ImageOrientation.Left:
                                targetButton.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                                drawableLeft = scaledDrawable;
                                break;
                            case ImageOrientation.Right:
                                targetButton.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
                                drawableRight = scaledDrawable;
                                break;
                            case ImageOrientation.Bottom:
                                drawableBottom = scaledDrawable;
                                break;
                            case ImageOrientation.Top:
                                drawableTop = scaledDrawable;
                                break;
                        }

                        // Uses the bounds set in GetScaleDrawable, not the drawable's intrinsic
                        // size.
                        targetButton.SetCompoundDrawables(drawableLeft, drawableTop, drawableRight, drawableBottom);
                    }
                }
            }
            catch (Exception ex)
            {
                App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(ex, Severity.Error);
            }

        }

        /// <summary>
        /// Returns null when loading fails, after reporting the failure. A source type without a
        /// handler ends up in this catch as well.
        /// </summary>
        private async Task<Bitmap> GetBitmapAsync(ImageSource source)
        {
            Bitmap returnValue = null;

            try
            {
                var handler = GetHandler(source);
                returnValue = await handler.LoadImageAsync(source, Context);
                return returnValue;
            }
            catch (Exception ex)
            {
                App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(ex, Severity.Error);
                return returnValue;
            }
        }

        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Reloads the image when either source or the enabled state changes, so the matching
            // image shows.
            if (e.PropertyName == ImageButton.SourceProperty.PropertyName ||
                e.PropertyName == ImageButton.DisabledSourceProperty.PropertyName ||
                e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                await SetImageSourceAsync(Control, ImageButton);
            }
        }

        private Drawable GetScaleDrawable(Drawable drawable, int width, int height)
        {
            var returnValue = new ScaleDrawable(drawable, GravityFlags.NoGravity, RequestToPixels(width), RequestToPixels(height))
                .Drawable;

            returnValue.SetBounds(0, 0, RequestToPixels(width), RequestToPixels(height));

            return returnValue;

        }

        /// <summary>
        /// Converts a size request to pixels by display density, truncating the fraction. For
        /// example, 50 at density 2.0 gives 100, and 50 at 1.5 gives 75.
        /// </summary>
        public int RequestToPixels(int sizeRequest)
        {
            return (int)(sizeRequest * Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Source types other than these three get null.
        /// </summary>
        private static IImageSourceHandler GetHandler(ImageSource source)
        {
            IImageSourceHandler returnValue = null;

            if (source is UriImageSource)
            {
                returnValue = new ImageLoaderSourceHandler();
            }
            else if (source is FileImageSource)
            {
                returnValue = new FileImageSourceHandler();
            }
            else if (source is StreamImageSource)
            {
                returnValue = new StreamImagesourceHandler();
            }

            return returnValue;
        }

        /// <summary>
        /// A zero or negative request falls back to 50, and GetHeight does the same.
        /// </summary>
        private int GetWidth(int requestedWidth)
        {
            if (requestedWidth > 0)
                return requestedWidth;

            return 50;
        }

        private int GetHeight(int requestedHeight)
        {
            if (requestedHeight > 0)
                return requestedHeight;

            return 50;
        }
    }
}
