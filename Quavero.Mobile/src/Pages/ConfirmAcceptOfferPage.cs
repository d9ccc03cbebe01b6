using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.ViewModels;
namespace Quavero.Mobile.Pages {
    public partial class ConfirmAcceptOfferPage : QuaveroPage 
    {
        public ConfirmAcceptOfferPage ()
        {
            // Builds the XAML layout; the buttons bind to BindingContext's YesCommand and
            // NoCommand.
            this.InitializeComponent ();
        }
    }
}
