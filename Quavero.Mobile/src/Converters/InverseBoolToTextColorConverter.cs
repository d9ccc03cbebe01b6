using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class InverseBoolToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives ThemeColor; false, null or other types give
            // InverseTextColor.
            return value is bool && (bool)value ? ExportedColors.ThemeColor : ExportedColors.InverseTextColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
