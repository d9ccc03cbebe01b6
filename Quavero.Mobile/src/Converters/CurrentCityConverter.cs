using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class CurrentCityConverter : IValueConverter
    {
        private const string CurrentCityMark = "\u2713";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The city the app is set to gets a check mark.
            var app = Application.Current as IApp;
            var cityId = value as string;
            return cityId != null && cityId == app?.CurrentCity?.Id ? CurrentCityMark : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
