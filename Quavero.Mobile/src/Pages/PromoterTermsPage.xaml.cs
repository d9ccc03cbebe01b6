namespace Quavero.Mobile.Pages
{
	public partial class PromoterTermsPage : QuaveroPage
	{
		public PromoterTermsPage()
		{
			// Bindings in the XAML stay empty until a BindingContext supplies Title, CurrentCity
			// and the commands.
			InitializeComponent();
		}
	}
}
