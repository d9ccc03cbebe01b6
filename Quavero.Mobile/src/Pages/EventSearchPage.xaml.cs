using Plugin.Connectivity;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Views;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using PCLCrypto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Pages
{
    public partial class EventSearchPage : QuaveroPage
    {
        /// <summary>
        /// Loads the XAML; its bindings to SearchTerm, Items, SelectedItem, Refresh and
        /// IsRefreshing resolve against whatever BindingContext the page gets.
        /// </summary>
        public EventSearchPage() : base() => InitializeComponent();
    }
}
