using Xamarin.Forms;
using Autofac;
using Autofac.Core;

namespace Quavero.Mobile.Pages
{
	public partial class InviteFriendsMultiSelectionPage : SelectMultiplePhoneContactsPage
	{
		public InviteFriendsMultiSelectionPage()
		{
			// Loads the markup, whose root element must stay SelectMultiplePhoneContactsPage to
			// match this base class.
			InitializeComponent();
		}
	}
}
