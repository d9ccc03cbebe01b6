using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class FriendlyPastDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var date = value as DateTimeOffset?;
            if (date == null)
            {
                return null;
            }

            // Today gives the time, the six days before it the day and time, older dates the date.
            var local = date.Value.ToLocalTime();
            var today = DateTimeOffset.Now.Date;
            if (local.Date == today)
            {
                return local.ToString("HH:mm", culture);
            }

            if (local.Date < today && local.Date > today.AddDays(-7))
            {
                return local.ToString("ddd HH:mm", culture);
            }

            return local.ToString("d", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
