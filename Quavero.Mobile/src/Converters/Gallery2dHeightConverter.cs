using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class Gallery2dHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A photo is shown square across the screen: its height is the screen width, or no
            // request (-1) until the width is known.
            var app = Application.Current as IApp;
            return app != null && app.ScreenWidth > 0 ? app.ScreenWidth : -1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
