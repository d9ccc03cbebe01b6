using System;
using System.Globalization;
using Quavero.DTO.Extensions;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    /// <summary>
    /// Shows how many members of one gender a group has, as text.
    /// </summary>
    public class GroupToGenderCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var group = value as Group;
            // Non-Group values return before the parameter is read; otherwise a missing or unknown
            // gender name makes Enum.Parse throw.
            if (group == null)
            {
                return null;
            }

            // The parameter names the gender counted ("Female" or "Male").
            var gender = (Gender)System.Enum.Parse(typeof(Gender), (string)parameter);
            // The count is formatted with the binding culture.
            return group.CountBoysOrGirls(gender).ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
