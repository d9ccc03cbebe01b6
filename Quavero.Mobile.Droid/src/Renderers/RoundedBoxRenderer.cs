using Android.Graphics;

using Quavero.Mobile.Views;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof (RoundedBoxView),
    typeof (Quavero.Mobile.Droid.Renderers.RoundedBoxRenderer))]

namespace Quavero.Mobile.Droid.Renderers
{
    public sealed class RoundedBoxRenderer : BoxRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            // Without this, Android skips Draw and the rounded box is never painted.
            this.SetWillNotDraw(false);
            this.Invalidate();
        }

        protected override void OnElementPropertyChanged(
            object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only these two properties trigger a redraw.
            if (e.PropertyName == RoundedBoxView.CornerRadiusProperty.PropertyName
                || e.PropertyName == RoundedBoxView.BackgroundColorProperty.PropertyName)
            {
                this.Invalidate();
            }
        }

        public override void Draw(Canvas canvas)
        {
            var roundedBoxView = (this.Element as RoundedBoxView);

            var rect = new Rect();
            Android.Graphics.Paint paint;
            // A nonzero Stroke draws only an outline in StrokeColor. Zero fills with
            // BackgroundColor.
            if (roundedBoxView.Stroke != default(double))
            {
                paint = new Android.Graphics.Paint(PaintFlags.AntiAlias)
                {
                    Color = roundedBoxView.StrokeColor.ToAndroid(),
                    AntiAlias = true,
                    StrokeWidth = (float)(roundedBoxView.Stroke)
                };

                paint.SetStyle(Paint.Style.Stroke);
            }
            else
            {
                paint = new Paint()
                {
                    Color = roundedBoxView.BackgroundColor.ToAndroid(),
                    AntiAlias = true,
                };
            }

            this.GetDrawingRect(rect);

            // CornerRadius is in Forms units, so it is scaled by pixels per unit of width. For
            // example, a 300 px rect for a 100-unit-wide view with radius 10 gives 30 px.
            var radii = (float)(rect.Width() / roundedBoxView.Width * roundedBoxView.CornerRadius);

            canvas.DrawRoundRect(new RectF(rect), radii, radii, paint);
        }
    }
}
