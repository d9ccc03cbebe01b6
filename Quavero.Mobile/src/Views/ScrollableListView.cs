using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Adds nothing to ListView, so it behaves as a plain ListView.
    /// </summary>
    public class ScrollableListView : ListView
    {
        public ScrollableListView()
        {
        }
    }
}
