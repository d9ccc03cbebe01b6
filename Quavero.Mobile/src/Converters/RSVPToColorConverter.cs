using System;
using System.Globalization;
using Quavero.Enum;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class RSVPToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The colours RSVPItemTemplate gives the answers; no answer gets NoAnswerColor (here none).
            switch (value as GroupInvitationStatus?)
            {
                case GroupInvitationStatus.NotGoing:
                    return Color.FromHex("#D11919");
                case GroupInvitationStatus.Waiting:
                    return Color.FromHex("#FFA500");
                case GroupInvitationStatus.Going:
                    return Color.FromHex("#33CC33");
                default:
                    // Reached by null, by non-status values and by every status except the three
                    // above.
                    return NoAnswerColor;
            }
        }

        /// <summary>
        /// Virtual so a subclass can give unanswered items a colour of its own.
        /// </summary>
        protected virtual Color NoAnswerColor => Color.Transparent;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
