namespace Quavero.Mobile.Pages
{
	public partial class GoogleLoginPage : QuaveroPage
	{
		public GoogleLoginPage()
		{
			// Builds the XAML layout; its bindings expect GoogleLoginCommand, IsBusy and
			// IsOffline.
			InitializeComponent();
		}
	}
}
