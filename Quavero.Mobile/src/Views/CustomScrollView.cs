using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Adds nothing to ScrollView.
    /// </summary>
    public class CustomScrollView : ScrollView
    {
    }
}
