using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	public partial class GroupsForTheDateAndCityPage : QuaveroPage
	{
		public GroupsForTheDateAndCityPage ()
		{
			// Builds the XAML list; its bindings need a BindingContext, not set here.
			InitializeComponent();
		}
	}
}
