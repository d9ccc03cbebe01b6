using Quavero.Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListView), typeof(ScrollableListViewRenderer))]
namespace Quavero.Mobile.Droid.Renderers
{
    public class ScrollableListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Lets the list take part in nested scrolling inside a scrolling parent. This is
                // set only once an element exists.
                Control.NestedScrollingEnabled = true;
            }
        }
    }
}
