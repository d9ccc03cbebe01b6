using System;
using System.Globalization;
using Quavero.Mobile.Models;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class IsSwitchDrawerMenuItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True for SwitchDrawerMenuItem or any subclass; null gives false.
            return value is SwitchDrawerMenuItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
