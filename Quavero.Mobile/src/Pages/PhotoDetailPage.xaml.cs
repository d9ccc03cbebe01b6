using FFImageLoading.Forms;

namespace Quavero.Mobile.Pages
{
	public partial class PhotoDetailPage : QuaveroPage
	{
		public PhotoDetailPage()
		{
			// Loads the XAML; the image binds ImageUrl from the BindingContext and starts at scale
			// 2.
			InitializeComponent();
		}
	}
}
