using System;
using System.Globalization;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class BookingTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Every BookingType name is a resource key.
            return QuaveroRes.ResourceManager.GetResource(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
