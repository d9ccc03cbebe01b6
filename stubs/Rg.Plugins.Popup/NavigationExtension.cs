// Stands in for Rg.Plugins.Popup's NavigationExtension: pushing and popping popups from any INavigation, which
// goes to the one PopupNavigation stack whatever page it is called on.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page)
        {
            return PopupNavigation.Instance.PushAsync(page);
        }

        public static Task PopPopupAsync(this INavigation sender)
        {
            return PopupNavigation.Instance.PopAsync();
        }
    }
}
