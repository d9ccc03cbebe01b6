using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class InverseNullToVisibiltyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True only for null, the opposite of NullToVisibiltyConverter.
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
