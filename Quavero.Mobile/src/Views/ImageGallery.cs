using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Horizontally scrolling row of thumbnails, one per media of ItemsSource (its ThumbnailUrl),
    /// each ItemWidth by ItemHeight, ItemSpacing apart and framed by ItemBorderSize in
    /// ItemBorderColor. While IsTouchEnabled, a tap on a thumbnail runs ItemTappedCommand with its
    /// media. The row is rebuilt when any of these change and when an observable ItemsSource
    /// changes.
    /// </summary>
    public class ImageGallery : ContentView
    {
        private readonly StackLayout _items;

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ImageGallery), null,
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(ImageGallery), null);

        public static readonly BindableProperty ItemWidthProperty =
            BindableProperty.Create(nameof(ItemWidth), typeof(double), typeof(ImageGallery), 60d, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(ImageGallery), 60d, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(ImageGallery), 5d, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemBorderSizeProperty =
            BindableProperty.Create(nameof(ItemBorderSize), typeof(double), typeof(ImageGallery), 0d, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemBorderColorProperty =
            BindableProperty.Create(nameof(ItemBorderColor), typeof(Color), typeof(ImageGallery), Color.Default, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty IsTouchEnabledProperty =
            BindableProperty.Create(nameof(IsTouchEnabled), typeof(bool), typeof(ImageGallery), true);

        public ImageGallery()
        {
            _items = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = ItemSpacing
            };
            Content = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = _items
            };
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand ItemTappedCommand
        {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set { SetValue(ItemTappedCommandProperty, value); }
        }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double ItemSpacing
        {
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        public double ItemBorderSize
        {
            get { return (double)GetValue(ItemBorderSizeProperty); }
            set { SetValue(ItemBorderSizeProperty, value); }
        }

        public Color ItemBorderColor
        {
            get { return (Color)GetValue(ItemBorderColorProperty); }
            set { SetValue(ItemBorderColorProperty, value); }
        }

        public bool IsTouchEnabled
        {
            get { return (bool)GetValue(IsTouchEnabledProperty); }
            set { SetValue(IsTouchEnabledProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gallery = (ImageGallery)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                // Unhooked first, so a collection that was replaced no longer rebuilds this
                // gallery.
                oldItems.CollectionChanged -= gallery.OnItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += gallery.OnItemsChanged;
            }
            gallery.CreateItemViews();
        }

        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ImageGallery)bindable).CreateItemViews();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change, including Reset, rebuilds the whole row.
            CreateItemViews();
        }

        private void CreateItemViews()
        {
            _items.Spacing = ItemSpacing;
            // All views are dropped and made again, so one added item reloads every thumbnail.
            _items.Children.Clear();
            // A null source just leaves the row empty.
            if (ItemsSource == null)
            {
                return;
            }

            // Thumbnails follow the source's enumeration order.
            foreach (var item in ItemsSource)
            {
                _items.Children.Add(CreateItemView(item));
            }
        }

        private View CreateItemView(object item)
        {
            // Downsampled to its view size, so a thumbnail does not decode the full image.
            var image = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                WidthRequest = ItemWidth,
                HeightRequest = ItemHeight
            };
            // Resolved against the item through the border's BindingContext, so each item needs a
            // ThumbnailUrl property. Without it the image stays empty.
            image.SetBinding(CachedImage.SourceProperty, "ThumbnailUrl");

            var border = new Border
            {
                BindingContext = item,
                Stroke = ItemBorderColor,
                StrokeThickness = new Thickness(ItemBorderSize),
                Content = image
            };
            border.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // IsTouchEnabled and the command are read at tap time, so changing either
                    // takes effect without a rebuild. The item passed is the one this view was
                    // made for.
                    var command = ItemTappedCommand;
                    if (IsTouchEnabled && command != null && command.CanExecute(item))
                    {
                        command.Execute(item);
                    }
                })
            });
            return border;
        }
    }
}
