using Android.App;

using Quavero.Mobile.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Application = Android.App.Application;
using ScrollView = Xamarin.Forms.ScrollView;

[assembly: ExportRenderer (typeof (ScrollView), typeof (CustomScrollViewRenderer))]

namespace Quavero.Mobile.Droid.Renderers
{
    /// <summary>
    /// Replaces the default ScrollView renderer and builds it with the application context rather
    /// than an activity context.
    /// </summary>
    public class CustomScrollViewRenderer : ScrollViewRenderer
    {
        public CustomScrollViewRenderer () : base(Application.Context)
        {

        }
    }
}
