using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    public class PinchToZoomContainer : CustomCachedImage
    {
        const double MIN_SCALE = 1;
        const double MAX_SCALE = 4;
        const double OVERSHOOT = 0.15;

        private double StartScale, LastScale;
        private double LastX, LastY;
        private bool firstScaleOriginAndroid;

        public PinchToZoomContainer()
        {
            // Pinch, pan and double-tap recognizers are attached only on platforms other than
            // Android.
            if (Device.RuntimePlatform != Device.Android)
            {
                var pinchGesture = new PinchGestureRecognizer();
                pinchGesture.PinchUpdated += OnPinchUpdated;
                GestureRecognizers.Add(pinchGesture);

                var panGesture = new PanGestureRecognizer();
                panGesture.PanUpdated += OnPanUpdated;
                GestureRecognizers.Add(panGesture);

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
                tapGesture.Tapped += OnTapped;
                GestureRecognizers.Add(tapGesture);
            }

            CachedImage.FixedOnMeasureBehavior = true;
            CachedImage.FixedAndroidMotionEventHandler = true;

            Scale = 1;
            TranslationX = TranslationY = 0;
            AnchorX = AnchorY = 0;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Every layout pass clears zoom and pan, so layout always measures the unscaled image.
            Scale = 1;
            TranslationX = TranslationY = 0;
            AnchorX = AnchorY = 0;
            return base.OnMeasure(widthConstraint, heightConstraint);
        }

        public void OnTapped(object sender, System.EventArgs e)
        {
            // A double tap toggles between fit (1) and full zoom (4). Zooming in is centred,
            // through anchor 0.5.
            if (Scale > MIN_SCALE)
            {
                this.ScaleTo(MIN_SCALE, 250, Easing.CubicInOut);
                this.TranslateTo(0, 0, 250, Easing.CubicInOut);
            }
            else
            {
                AnchorX = AnchorY = 0.5;
                this.ScaleTo(MAX_SCALE, 250, Easing.CubicInOut);
            }
        }

        public void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    StartScale = Scale;
                    LastScale = Scale;

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // On Android, the anchor is taken from the first Running update instead of
                        // Started.
                        firstScaleOriginAndroid = true;
                        break;
                    }

                    // Zoom pivots around the pinch point, so content stays under the fingers.
                    AnchorX = e.ScaleOrigin.X;
                    AnchorY = e.ScaleOrigin.Y;
                    break;

                case GestureStatus.Running:
                    if (Scale > MAX_SCALE)
                    {
                        break;
                    }

                    if (firstScaleOriginAndroid)
                    {
                        AnchorX = e.ScaleOrigin.X;
                        AnchorY = e.ScaleOrigin.Y;
                        firstScaleOriginAndroid = false;
                    }
                    // e.Scale is the change since the last update. With Scale 2 and e.Scale 1.1,
                    // the result is 2.2.
                    var scale = Scale + (e.Scale - 1) * Scale;
                    // Allows an overshoot of 0.85 to 4.6. Completed then springs back to the range
                    // 1 to 4.
                    Scale = this.Clamp(scale, MIN_SCALE - OVERSHOOT, 4.6);
                    break;

                case GestureStatus.Completed:
                    if (Scale > MAX_SCALE)
                    {
                        this.ScaleTo(MAX_SCALE, 250, Easing.SpringOut);
                    }
                    else if (Scale < MIN_SCALE)
                    {
                        this.ScaleTo(MIN_SCALE, 250, Easing.SpringOut);
                    }
                    break;
            }
        }

        public void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Panning moves the scale pivot rather than translating the view. This is the
                    // pivot's current offset from the right and bottom edges.
                    LastX = (1 - AnchorX) * Width;
                    LastY = (1 - AnchorY) * Height;
                    break;

                case GestureStatus.Running:
                    // With width 400 and anchor 0.5, LastX is 200. Dragging +100 gives 1 - 300/400
                    // = 0.25. Clamping to 0..1 keeps the pivot inside the image.
                    AnchorX = this.Clamp(1 - (LastX + e.TotalX) / Width, 0, 1);
                    AnchorY = this.Clamp(1 - (LastY + e.TotalY) / Height, 0, 1);
                    break;
            }
        }

        /// <summary>
        /// Expects minimum &lt;= maximum. Values outside the range return the nearer bound.
        /// </summary>
        private T Clamp<T>(T value, T minimum, T maximum) where T : System.IComparable
        {
            if (value.CompareTo(minimum) < 0)
                return minimum;
            else if (value.CompareTo(maximum) > 0)
                return maximum;
            else
                return value;
        }
    }
}
