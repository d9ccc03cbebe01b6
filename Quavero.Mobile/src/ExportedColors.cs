using Xamarin.Forms;

namespace Quavero.Mobile
{
    /// <summary>
    /// All colours are fully opaque. Accent and design text share one value.
    /// </summary>
    public static class ExportedColors
    {
        public static readonly Color ThemeColor = Color.FromRgba(0, 0, 0, 255);

        public static readonly Color AccentColor = Color.FromRgba(206, 140, 4, 255);

        public static readonly Color InverseTextColor = Color.FromRgba(255, 255, 255, 255);

        public static readonly Color DesignTextColor = Color.FromRgba(206, 140, 4, 255);

        public static readonly Color DisabledBackgroundColor = Color.FromRgba(153, 153, 153, 255);
    }
}
