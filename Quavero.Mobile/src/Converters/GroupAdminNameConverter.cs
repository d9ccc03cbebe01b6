using System;
using System.Globalization;
using Quavero.DTO.Responses;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class GroupAdminNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-Group value or any missing link in the chain gives null, not an exception.
            return (value as Group)?.Admin?.Profile?.FullName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
