using Xamarin.Forms;
using Quavero.Mobile.Pages.Venues;
using Autofac;
using Autofac.Core;
using Quavero.DTO.Venue;
using Quavero.Mobile.Services.API;
using Quavero.DTO.Social;
using Quavero.Mobile.Controls.DataTemplateSelectors;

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
