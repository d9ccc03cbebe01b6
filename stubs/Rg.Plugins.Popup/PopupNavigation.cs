// Stands in for Rg.Plugins.Popup's PopupNavigation: the app's stack of popup pages. A pushed popup joins the
// application as a child and appears; a popped one disappears and leaves it.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack.AsReadOnly();

        internal Task PushAsync(PopupPage page)
        {
            _popupStack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        internal Task PopAsync()
        {
            var page = _popupStack[_popupStack.Count - 1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
