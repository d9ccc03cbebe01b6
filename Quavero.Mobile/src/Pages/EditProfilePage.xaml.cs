using Quavero.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditProfilePage : QuaveroPage
	{
		public EditProfilePage()
		{
			// Loads the XAML layout; this constructor sets no BindingContext for its bindings.
			InitializeComponent();
		}
        
	}
}
