using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    /// <summary>
    /// Turns a Facebook id into its large profile picture URL.
    /// </summary>
    public class FBIdToPictureUrlConverter : IValueConverter
    {
        /// <summary>
        /// The id fills {0} unescaped: "12345" gives ".../12345/picture?type=large".
        /// </summary>
        private const string PictureUrlFormat = "https://graph.facebook.example/{0}/picture?type=large";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var facebookId = value as string;
            // Null, empty or non-string values give null rather than a URL with a blank id.
            if (string.IsNullOrEmpty(facebookId))
            {
                return null;
            }

            return string.Format(PictureUrlFormat, facebookId);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
