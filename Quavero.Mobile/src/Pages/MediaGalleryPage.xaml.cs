using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MediaGalleryPage : QuaveroPage
	{
		public MediaGalleryPage ()
		{
			InitializeComponent ();

			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android) {
                // On iOS and Android the markup's Position binding is dropped here and reattached
                // later, on appearing or once items exist.
                CarouselView.RemoveBinding (CarouselView.PositionProperty);
            }
        }

		/// <summary>
		/// Copies the swiped item into the view model, doing nothing when the context is not a
		/// gallery.
		/// </summary>
		void Handle_ItemSelected (object sender, CurrentItemChangedEventArgs e)
		{
		    var vm = BindingContext as MediaGalleryViewModel;

		    if (vm != null)
				vm.SelectedMedia = e.CurrentItem as MediaViewModel;
		}


		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			if (Device.RuntimePlatform == Device.iOS) {

				 CarouselView.SetBinding (CarouselView.PositionProperty, "MediaPosition");
			}
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			if (Device.RuntimePlatform == Device.Android) {

				var vm = BindingContext as MediaGalleryViewModel;

				// With no items yet, position binding waits until Medias changes.
				if (vm.Medias.Count != 0) {
					
					SetCarouselPosition ();

				} else {

					(BindingContext as MediaGalleryViewModel).PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => {
						if (e.PropertyName == "Medias")
						{
							SetCarouselPosition ();
						}
					};

				}

			}
		}

		void SetCarouselPosition () {
			// For a non-negative position, visibility waits for the carousel's first position
			// change; otherwise it is set at once.
			if (((MediaGalleryViewModel)BindingContext).MediaPosition >= 0) {

				CarouselView.PositionChanged += (object sender, PositionChangedEventArgs e) => {
					CarouselView.IsVisible = true;
				};

			} else {
				CarouselView.IsVisible = true;
			}

			CarouselView.SetBinding (CarouselView.PositionProperty, "MediaPosition");

		}

    }    

}
