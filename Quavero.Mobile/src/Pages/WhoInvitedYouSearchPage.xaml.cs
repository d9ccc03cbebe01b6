namespace Quavero.Mobile.Pages
{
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
			// Builds the XAML-declared view; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
