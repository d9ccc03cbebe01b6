using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class InverseCountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negates CountToVisibilityConverter's result; the cast throws unless that result is a
            // bool.
            return !(bool)new CountToVisibilityConverter().Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
