// Stands in for the Grial UI kit's UXDivers.Artina.Shared.ProgressBarProperties: the attached TintColor property that the
// kit's renderers read to colour the ProgressBar. Styles set it; without a renderer the value is only kept.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public static class ProgressBarProperties
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(ProgressBarProperties), Color.Default);
    }
}
