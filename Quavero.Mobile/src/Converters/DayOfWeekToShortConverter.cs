using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class DayOfWeekToShortConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a DayOfWeek, null included, gives null.
            if (!(value is DayOfWeek))
            {
                return null;
            }

            // Uses the current thread culture, not the culture the binding passes in.
            return DateTimeFormatInfo.CurrentInfo.GetAbbreviatedDayName((DayOfWeek)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
