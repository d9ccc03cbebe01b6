using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Picker bound through its ItemsSource and SelectedItem; the items are shown by ToString().
    /// </summary>
    public class BindablePicker : Picker
    {
    }
}
