using System;
using System.Globalization;
using Xamarin.Forms;

namespace Quavero.Mobile.Gestures
{
    /// <summary>
    /// Attached properties that build a Grid's RowDefinitions and ColumnDefinitions from comma seperated size lists
    /// </summary>
    public class GridLayout : BindableObject
    {
        /// <summary>
        /// Comma seperated list of row height's. 
        /// Something like: "50,*,auto,*" would result in a 4 row grid with a fixed 50 height, a relative height (a "2*" row gets double the space of a "*" row),
        /// an auto height and another relative height
        /// </summary>
        public static BindableProperty RowHeightsProperty = BindableProperty.CreateAttached("RowHeights", typeof(string), typeof(GridLayout), "*", defaultValueCreator: null,
                                                                                             propertyChanged: RowHeightsChanged, 
                                                                                             validateValue: (BindableObject bo, object v) => !string.IsNullOrEmpty(v as string));
        /// <summary>
        /// Like RowHeights just for Columns.
        /// </summary>
        public static BindableProperty ColumnWidthsProperty = BindableProperty.CreateAttached("ColumnWidths", typeof(string), typeof(GridLayout), "*", defaultValueCreator: null,
                                                                                             propertyChanged: ColumnWidthsChanged,
                                                                                             validateValue: (BindableObject bo, object v) => !string.IsNullOrEmpty(v as string));


        /// <summary>
        /// Each change clears and rebuilds every row definition. Null or empty strings are rejected
        /// by validateValue, so they never reach here.
        /// </summary>
        public static void RowHeightsChanged(BindableObject bo, object oldval, object newval)
        {
            var grid = bo as Grid;
            var heightString = newval as string;
            if (grid == null)
                return;
            if (heightString == null)
                return;

            grid.RowDefinitions.Clear();
            // Entries are split on commas only: "50,,*" yields an empty middle entry, which
            // becomes Auto.
            foreach (var str in heightString.Split(','))
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = LengthFromString(str) });
            }
        }

        public static void ColumnWidthsChanged(BindableObject bo, object oldval, object newval)
        {
            var grid = bo as Grid;
            var unitString = newval as string;
            if (grid == null)
                return;
            if (unitString == null)
                return;

            grid.ColumnDefinitions.Clear();
            foreach (var str in unitString.Split(','))
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = LengthFromString(str) });
            }
        }

        /// <summary>
        /// "auto" matches in any case. A trailing "*" gives a star size, with a bare "*" meaning 1,
        /// so "2*" is 2 star. Anything unparsable becomes Auto. Entries are not trimmed: " *"
        /// leaves " " to parse, which fails, so it becomes Auto.
        /// </summary>
        private static GridLength LengthFromString(string measure)
        {
            if (measure.ToLower() == "auto")
                return GridLength.Auto;
            if (measure.EndsWith("*"))
            {
                var num = measure.Replace("*", "");
                if (string.IsNullOrEmpty(num))
                    num = "1";
                double star;
                if (!double.TryParse(num, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out star))
                    return GridLength.Auto;
                return new GridLength(star, GridUnitType.Star);
            }
            double pix;
            if (!double.TryParse(measure, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pix))
                return GridLength.Auto;
            return new GridLength(pix, GridUnitType.Absolute);
        }
    }
}
