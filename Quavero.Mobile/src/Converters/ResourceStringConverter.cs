using System;
using System.Globalization;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class ResourceStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The value's text (an enum name or a resource key) is looked up; a missing key shows as itself.
            return QuaveroRes.ResourceManager.GetResource(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
