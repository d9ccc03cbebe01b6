using System;

namespace Quavero.Mobile
{
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// The UTC calendar day of the value, as a DateTime of kind Utc.
        /// </summary>
        public static DateTime GetUtcDate(this DateTimeOffset date)
        {
            return DateTime.SpecifyKind(date.UtcDateTime.Date, DateTimeKind.Utc);
        }

        /// <summary>
        /// The same day and offset at the given time of day.
        /// </summary>
        public static DateTimeOffset SetTime(this DateTimeOffset date, TimeSpan time)
        {
            return new DateTimeOffset(date.Date.Add(time), date.Offset);
        }
    }
}
