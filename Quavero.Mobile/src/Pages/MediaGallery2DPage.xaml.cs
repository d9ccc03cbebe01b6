using System.Collections.ObjectModel;

using Xamarin.Forms;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.Pages
{
	public partial class MediaGallery2DPage : QuaveroPage
	{
		#region LifeCycle
		public MediaGallery2DPage()
		{
			InitializeComponent();

			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
			{
				// Drop the XAML Position binding on iOS and Android; it is set again later, once
				// the position can be applied (iOS on appearing, Android after the medias load).
				this.CarouselView.RemoveBinding(Xamarin.Forms.CarouselView.PositionProperty);
			}
		}

		#endregion

		void Handle_ItemSelected(object sender, CurrentItemChangedEventArgs e)
		{
			var vm = this.BindingContext as MediaGallery2DViewModel;
			if (vm != null)
			{
				// Each carousel page is one guest's group of medias; any other item sets null.
				vm.SelectedMedia = e.CurrentItem as ObservableCollection<MediaViewModel>;
			}
			
		}

		#region Overrides

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// We set the position before bind it
			// The bug is in iOS and it is still there on XForms 2.2.0
			if (Device.RuntimePlatform == Device.iOS)
			{
				this.CarouselView.SetBinding<MediaGallery2DViewModel>(Xamarin.Forms.CarouselView.PositionProperty, vm => vm.MediaPosition);
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (Device.RuntimePlatform == Device.Android)
			{
				var vm = this.BindingContext as MediaGallery2DViewModel;
				if (vm.Medias.Count == 0)
				{
					// We set the binding only AFTER the list of medias is available
					vm.PropertyChanged += (sender, e) =>
					{
						if (e.PropertyName == "Medias")
						{
							SetCarouselPosition();
						}
					};
				}
				else
				{
					SetCarouselPosition();
				}
			}
		}

		#endregion

		void SetCarouselPosition()
		{
			//set initial image position before setting the Position binding
			//otherwise Position gets ignored
			if ((BindingContext as MediaGallery2DViewModel).MediaPosition >= 0)
			{
				// With a start position, the carousel is made visible only once it has moved
				// there.
				CarouselView.PositionChanged += (sender, e) =>
				{
					CarouselView.IsVisible = true;
				};
			}
			else
			{
				CarouselView.IsVisible = true;
			}

			CarouselView.SetBinding<MediaGallery2DViewModel>(Xamarin.Forms.CarouselView.PositionProperty, vm => vm.MediaPosition);
		}
	}
}
