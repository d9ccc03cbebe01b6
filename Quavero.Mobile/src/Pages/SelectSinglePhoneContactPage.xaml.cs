using Xamarin.Forms;

using Quavero.Res;

using FFImageLoading.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class SelectSinglePhoneContactPage : QuaveroPage
	{
		/// <summary>
		/// Sets no BindingContext; each item needs Friend.Profile.PictureUrl and FullName.
		/// </summary>
		public SelectSinglePhoneContactPage()
		{
			InitializeComponent ();
		}
	}
}
