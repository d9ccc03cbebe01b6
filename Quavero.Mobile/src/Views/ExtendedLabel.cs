using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Label that can carry a drop shadow and an underline. The underline is drawn through the
    /// label's own TextDecorations; the shadow values are kept for a platform renderer.
    /// </summary>
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty IsDropShadowProperty =
            BindableProperty.Create(nameof(IsDropShadow), typeof(bool), typeof(ExtendedLabel), false);

        public static readonly BindableProperty DropShadowColorProperty =
            BindableProperty.Create(nameof(DropShadowColor), typeof(Color), typeof(ExtendedLabel), Color.Default);

        public static readonly BindableProperty IsUnderlineProperty =
            BindableProperty.Create(nameof(IsUnderline), typeof(bool), typeof(ExtendedLabel), false,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((ExtendedLabel)bindable).TextDecorations = (bool)newValue ? TextDecorations.Underline : TextDecorations.None);

        public bool IsDropShadow
        {
            get { return (bool)GetValue(IsDropShadowProperty); }
            set { SetValue(IsDropShadowProperty, value); }
        }

        public Color DropShadowColor
        {
            get { return (Color)GetValue(DropShadowColorProperty); }
            set { SetValue(DropShadowColorProperty, value); }
        }

        public bool IsUnderline
        {
            get { return (bool)GetValue(IsUnderlineProperty); }
            set { SetValue(IsUnderlineProperty, value); }
        }
    }
}
