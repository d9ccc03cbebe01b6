using System.ComponentModel;
using Quavero.Mobile.Droid.Renderers;
using Quavero.Mobile.Views;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof (PlaceholderEditor), typeof (PlaceholderEditorRenderer))]
namespace Quavero.Mobile.Droid.Renderers
{
    /// <summary>
    /// Shows the editor's Placeholder as the native hint, which Android displays only while the
    /// text is empty.
    /// </summary>
    public class PlaceholderEditorRenderer : ArtinaEditorRenderer
    {
        protected override void OnElementChanged (ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (!(Element is PlaceholderEditor editor))
            {
                return;
            }

            Control.Hint = editor.Placeholder;
        }

        protected override void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (!(Element is PlaceholderEditor editor))
            {
                return;
            }

            // Only a Placeholder change touches the hint. Every other property is left to the
            // Artina base renderer.
            if (e.PropertyName == PlaceholderEditor.PlaceholderProperty.PropertyName)
            {
                Control.Hint = editor.Placeholder;
            }
        }
    }
}
