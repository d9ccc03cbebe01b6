using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class StringToNullableDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-decimal values give null; the binding culture may show 1.5 as "1,5".
            return (value as decimal?)?.ToString(culture);
        }

        /// <summary>
        /// NumberStyles.Number accepts group separators: "1,234.5" in en-US parses to 1234.5.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal number;
            // Text that is not a number, including an empty entry, gives null.
            return decimal.TryParse(value as string, NumberStyles.Number, culture, out number) ? number : (decimal?)null;
        }
    }
}
