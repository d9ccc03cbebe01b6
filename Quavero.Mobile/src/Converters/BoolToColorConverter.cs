using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The selected one of two buttons: accent background; the other grey.
            return value is bool && (bool)value ? ExportedColors.AccentColor : ExportedColors.DisabledBackgroundColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
