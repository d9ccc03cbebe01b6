using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    /// <summary>
    /// The colours RSVPItemTemplate gives the answers' text; no answer is plain white.
    /// </summary>
    public class RSVPToTextColorConverter : RSVPToColorConverter
    {
        protected override Color NoAnswerColor => ExportedColors.InverseTextColor;
    }
}
