using System;
using System.Globalization;
using Quavero.DTO.Helpers;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class AgeToDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A date of birth shows as today's age in years; none shows nothing.
            return AgeHelper.GetUserAgeOnPartyDate(value as DateTime?, DateTime.Today)?.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int age;
            // An age typed in gives the birth date that age ago today. Anything else, or an age
            // reaching back before year 1, gives no date of birth.
            if (!int.TryParse(value as string, NumberStyles.None, culture, out age) || age >= DateTime.Today.Year)
            {
                return null;
            }

            return DateTime.Today.AddYears(-age);
        }
    }
}
