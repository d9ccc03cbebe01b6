using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class GroupGenderPage : QuaveroPage
	{
		public GroupGenderPage()
		{
			// Builds the XAML buttons; each passes its own label text to SetGender.
			InitializeComponent();
		}
	}
}
