using System;
using System.Collections.Generic;
using System.Linq;
using Quavero.DTO.Responses;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Wrapping gallery that places one Image per user left to right and starts a new row when the
    /// width runs out.
    /// </summary>
    public class UsersGallery : Layout<Image>
    {
        /// <summary>
        /// Assigning a new source rebuilds all child images.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
           BindableProperty.Create<UsersGallery, IEnumerable<User>>(c => c.ItemsSource, null, propertyChanged: (bindable, oldvalue, newvalue) =>
           {
               var grid = bindable as UsersGallery;
               grid.OnSizeChanged();
           });

        /// <summary>
        /// Changing the spacing also rebuilds the children, not just the layout.
        /// </summary>
        public static readonly BindableProperty SpacingProperty =
    BindableProperty.Create<UsersGallery, double>(c => c.Spacing, 6, propertyChanged: (bindable, oldvalue, newvalue) =>
    {
        var grid = bindable as UsersGallery;
        grid.OnSizeChanged();
    });

        public double Spacing
        {
            get
            {
                return (double)GetValue(SpacingProperty);
            }
            set
            {
                // Skips SetValue and the change notification when the value is unchanged.
                if (Spacing == value)
                    return;
                SetValue(SpacingProperty, value);
                OnPropertyChanged();
            }
        }

        public IEnumerable<User> ItemsSource
        {
            get { return (IEnumerable<User>)GetValue(ItemsSourceProperty); }
            set { if (object.Equals(ItemsSource, value)) return; SetValue(ItemsSourceProperty, value); OnPropertyChanged(); }
        }

        /// <summary>
        /// Rebuilds the children from ItemsSource, and a null source leaves the gallery empty. Each
        /// user gets a 200x200 Facebook profile picture keyed by ExternalProviderUserId.
        /// </summary>
        void OnSizeChanged()
        {
            var url = "";
            Children.Clear();
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    url = String.Format("http://graph.facebook.com/{0}/picture?width=200&height=200", item.ExternalProviderUserId);
                    Children.Add(new Image { Source = url });                            
                }
            }
            ForceLayout();
        }

        /// <summary>
        /// Explicit width and height requests cap the constraints. Infinite constraints pass
        /// through and negative ones become 0.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if (WidthRequest > 0)
                widthConstraint = Math.Min(widthConstraint, WidthRequest);
            if (HeightRequest > 0)
                heightConstraint = Math.Min(heightConstraint, HeightRequest);

            double width = double.IsPositiveInfinity(widthConstraint) ? double.PositiveInfinity : Math.Max(0, widthConstraint);
            double height = double.IsPositiveInfinity(heightConstraint) ? double.PositiveInfinity : Math.Max(0, heightConstraint);

            return DoHorizontalMeasure(width, height);
        }

        /// <summary>
        /// Every row is assumed to be as tall as the tallest child. For example, with width 100,
        /// three 40x40 images and Spacing 6, the running widths are 46, then 92, then 138, which
        /// wraps. The result is 92 wide and (40+6)*2-6 = 86 tall.
        /// </summary>
        SizeRequest DoHorizontalMeasure(double widthConstraint, double heightConstraint)
        {
            int rows = 1;
            double rowWidth = 0;
            double rowHeight = 0;
            double horizontalMinimum = 0;
            double verticalMinimum = 0;
            double lastRequestWidth = 0;
            foreach (var c in Children)
            {
                var request = c.Measure(widthConstraint, heightConstraint, MeasureFlags.None);

                rowHeight = Math.Max(rowHeight, request.Request.Height);
                var possibleRowWidth = rowWidth + request.Request.Width + Spacing;
                if (possibleRowWidth > widthConstraint)
                {
                    ++rows;
                    lastRequestWidth = Math.Max(rowWidth, lastRequestWidth);
                    // A wrapped row starts with the child's width alone, without Spacing.
                    rowWidth = request.Request.Width;
                }
                else
                {
                    rowWidth = possibleRowWidth;
                }

                verticalMinimum = Math.Max(verticalMinimum, request.Minimum.Height);
                horizontalMinimum = Math.Max(horizontalMinimum, request.Minimum.Width);
            }

            if (rows > 1)
            {
                rowWidth = Math.Max(rowWidth, lastRequestWidth);
                rowHeight = (rowHeight + Spacing) * rows - Spacing;
            }

            return new SizeRequest(new Size(rowWidth, rowHeight), new Size(horizontalMinimum, verticalMinimum));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            double rowHeight = 0;
            var nextY = y;
            var nextX = x;
            // Only visible children are placed, and each moves the next one right by its width
            // plus Spacing.
            foreach (var c in Children.Where(c => c.IsVisible))
            {
                var request = c.Measure(width, height, MeasureFlags.None);

                var drh = request.Request.Height;
                var drw = request.Request.Width;
                rowHeight = Math.Max(rowHeight, drh);

                if (nextX + drw > width)
                {
                    nextX = x;
                    nextY += rowHeight + Spacing;
                    rowHeight = 0;
                }

                var r = new Rectangle(nextX, nextY, drw, drh);
                LayoutChildIntoBoundingRegion((View)c, r);

                nextX += r.Width + Spacing;
            }
        }
	}
}
