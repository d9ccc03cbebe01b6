namespace Quavero.Mobile.Pages
{
	using Quavero.DTO.Social;
	using Quavero.Mobile.Clients.Social;
	using Quavero.Mobile.Clients.Users;
	using Quavero.Mobile.Controls;
	using Quavero.Mobile.Converter;
	using Quavero.Mobile.Helper;
	using Quavero.Mobile.Helper.Enum;
	using Quavero.Mobile.Services;
	using Quavero.Mobile.Views;
	using Quavero.Res;
	using Microsoft.AppCenter.Analytics;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	/// <summary>
	/// WhoInvitedYou search page
	/// </summary>
	public partial class WhoInvitedYouSearchPage : QuaveroPage
	{
		public WhoInvitedYouSearchPage()
		{
			InitializeComponent();
		}
	}
}
