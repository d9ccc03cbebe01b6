using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Quavero.Res;

using FFImageLoading.Forms;

using Quavero.Enum;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GroupPhotoPage : QuaveroPage
	{
		public GroupPhotoPage ()
		{
			// Builds the XAML tree; its bindings resolve against the page's BindingContext.
			InitializeComponent ();
		}
	}
}
