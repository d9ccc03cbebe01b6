using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A Label of its own type, so the app's implicit CustomLabel style (its font) applies to it
    /// and to no other label.
    /// </summary>
    public class CustomLabel : Label
    {
    }
}
