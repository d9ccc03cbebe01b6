using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// What a page reads from its view model: title, icon, busy flag, toolbar and the lifecycle
    /// hooks the page raises.
    /// </summary>
    public interface IViewModel
    {
        string Title { get; }

        string Icon { get; }

        bool IsBusy { get; }

        ObservableCollection<ToolbarItem> ToolbarItems { get; }

        void OnAppearing();

        void OnDisappearing();

        void OnClosing();
    }
}
