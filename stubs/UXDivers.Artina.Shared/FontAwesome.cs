// Stands in for the Grial UI kit's UXDivers.Artina.Shared.FontAwesome: the font family name under which each
// platform finds the bundled FontAwesome icon font.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public static class FontAwesome
    {
        public static string FontName => Device.RuntimePlatform == Device.Android ? "fontawesome-webfont.ttf#FontAwesome" : "FontAwesome";
    }
}
