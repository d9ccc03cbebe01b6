namespace Quavero.Mobile.Pages
{
	public partial class GroupPhoneNumberPage : QuaveroPage
	{
		public GroupPhoneNumberPage()
		{
			// Loads the XAML; its OneWayToSource binding pushes the picker's calling codes into
			// the BindingContext.
			InitializeComponent();
		}
	}
}
