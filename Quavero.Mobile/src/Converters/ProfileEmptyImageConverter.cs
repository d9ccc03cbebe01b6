using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class ProfileEmptyImageConverter : IValueConverter
    {
        private const string EmptyProfileImage = "PhotoPlaceholder.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No picture (not signed in, or not loaded yet) shows the empty profile placeholder.
            if (value == null || Equals(value, string.Empty))
            {
                return EmptyProfileImage;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
