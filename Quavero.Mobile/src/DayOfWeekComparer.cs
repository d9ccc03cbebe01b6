using System;
using System.Collections.Generic;

namespace Quavero.Mobile
{
    /// <summary>
    /// Orders the days of a week from Monday to Sunday.
    /// </summary>
    public class DayOfWeekComparer : IComparer<DayOfWeek>
    {
        public int Compare(DayOfWeek x, DayOfWeek y)
        {
            return ((int)x + 6) % 7 - ((int)y + 6) % 7;
        }
    }
}
