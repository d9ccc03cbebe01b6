using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class CountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A collection is shown when it has an item, a number when it is above zero; null is hidden.
            var items = value as IEnumerable;
            if (items != null)
            {
                return items.GetEnumerator().MoveNext();
            }

            return value != null && System.Convert.ToDouble(value, culture) > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
