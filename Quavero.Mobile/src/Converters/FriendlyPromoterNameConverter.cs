using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class FriendlyPromoterNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fullName = value as string;
            if (string.IsNullOrWhiteSpace(fullName))
            {
                return fullName;
            }

            // The first name and the last name's initial: "John Smith" gives "John S.".
            var names = fullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return names.Length == 1 ? names[0] : names[0] + " " + names[names.Length - 1][0] + ".";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
