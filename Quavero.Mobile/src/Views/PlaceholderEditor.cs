using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Editor whose Placeholder the Android renderer shows as the native hint.
    /// </summary>
    public class PlaceholderEditor : Editor
    {
    }
}
