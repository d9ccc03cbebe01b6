using System;
using System.Globalization;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class UserTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The user type's name is its resource key; a type without a text shows its name.
            return QuaveroRes.ResourceManager.GetResource(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
