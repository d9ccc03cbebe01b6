using Quavero.Mobile.Helpers;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Quavero.Mobile.Services;
using Quavero.Mobile.Views;
using PCLCrypto;

namespace Quavero.Mobile.Pages
{
    public partial class GuestEventPromoterPage : QuaveroPage
    {
        /// <summary>
        /// Loads the XAML holding one centred label, which has no bindings, so no BindingContext is
        /// needed.
        /// </summary>
        public GuestEventPromoterPage() : base() => InitializeComponent();
    }
}
