using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Quavero.DTO;
using Quavero.Enum;
using Quavero.Mobile.Views;
using Quavero.Res;

using FFImageLoading.Forms;
using Xamarin.Auth;

namespace Quavero.Mobile.Pages
{	
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionListPage : QuaveroPage
	{
		public TransactionListPage ()
		{
            // Builds the XAML layout, including the named List; it must run before any code
            // touches List.
            InitializeComponent();
		}
        
        protected override void OnAppearing()
        {
            // Calling the base keeps QuaveroPage's appearing behaviour running.
            base.OnAppearing();
        }
    }
}
