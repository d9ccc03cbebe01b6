using System;
using System.Globalization;
using Xamarin.Forms;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.Converters
{
    public class IsNotSwitchDrawerMenuItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a SwitchDrawerMenuItem gives true, including null.
            return !(value is SwitchDrawerMenuItem);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
