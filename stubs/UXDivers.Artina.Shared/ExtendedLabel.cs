// Stands in for the Grial UI kit's UXDivers.Artina.Shared.ExtendedLabel: a Label that can carry a drop shadow
// and an underline. The platform renderer that draws them does not exist here; the values are kept on the label.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty IsDropShadowProperty = BindableProperty.Create(nameof(IsDropShadow), typeof(bool), typeof(ExtendedLabel), false);
        public static readonly BindableProperty DropShadowColorProperty = BindableProperty.Create(nameof(DropShadowColor), typeof(Color), typeof(ExtendedLabel), Color.Default);
        public static readonly BindableProperty IsUnderlineProperty = BindableProperty.Create(nameof(IsUnderline), typeof(bool), typeof(ExtendedLabel), false);

        public bool IsDropShadow { get => (bool)GetValue(IsDropShadowProperty); set => SetValue(IsDropShadowProperty, value); }
        public Color DropShadowColor { get => (Color)GetValue(DropShadowColorProperty); set => SetValue(DropShadowColorProperty, value); }
        public bool IsUnderline { get => (bool)GetValue(IsUnderlineProperty); set => SetValue(IsUnderlineProperty, value); }
    }
}
