using System;
using System.Globalization;
using Quavero.DTO.Responses;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class PrivateGroupToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var group = value as Group;
            // A null or non-Group value gives false, the same as a public group.
            return group != null && group.IsPrivate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
