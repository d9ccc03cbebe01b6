using Xamarin.Forms;

using Quavero.Res;

namespace Quavero.Mobile.Pages
{
    public partial class SelectSingleAppContactPage : QuaveroPage
	{
		/// <summary>
		/// Sets no BindingContext; it must supply SearchTerm, Search, Items and SelectedItem.
		/// </summary>
		public SelectSingleAppContactPage ()
		{
			InitializeComponent ();
		}
	}
}
