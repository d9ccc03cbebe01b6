using System.ComponentModel;
using Quavero.Mobile.Droid.Renderers;
using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof (DrawerMenuPage), typeof (DrawerMenuPageRenderer))]

namespace Quavero.Mobile.Droid.Renderers
{
    /// <summary>
    /// Registered for DrawerMenuPage. Both overrides only call the base, so it renders like the
    /// default page renderer.
    /// </summary>
    public class DrawerMenuPageRenderer : PageRenderer
    {
        protected override void OnElementChanged (ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
