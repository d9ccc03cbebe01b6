using System.ComponentModel;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Quavero.Mobile.Pages
{
    public partial class MapFullscreenPage : QuaveroPage
    {
        private Map _map;

        public MapFullscreenPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var context = BindingContext as MapFullscreenViewModel;
            if (context != null)
            {
                // Subscribed on each appearance and removed in OnDisappearing, so handlers never
                // pile up across visits.
                context.PropertyChanged += Context_PropertyChanged;
                // The pin may not be set yet; the PropertyChanged handler then builds the map when
                // it arrives.
                if (context.Pin != null)
                    AddMap(context.Pin);
            }
        }

        private void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var context = BindingContext as MapFullscreenViewModel;
            if (context != null)
            {
                if (e.PropertyName == "Pin")
                {
                    AddMap(context.Pin);
                }
            }
        }

        private void AddMap(Pin pin)
        {
            // Each call builds a fresh map that replaces the page content, centred on the pin with
            // a 3 km radius.
            _map = new CustomMap(MapSpan.FromCenterAndRadius(pin.Position, Distance.FromKilometers(3)))
            {
                IsShowingUser = false
            };

            _map.SetBinding(Map.IsShowingUserProperty, new Binding(@"ShowUserLocation"));
            _map.Pins.Add(pin);

            Content = _map;
        }

        protected override void OnDisappearing()
        {
            var context = BindingContext as MapFullscreenViewModel;
            if (context != null)
            {
                context.PropertyChanged -= Context_PropertyChanged;
            }

            base.OnDisappearing();
        }
    }
}
