using System;

namespace Quavero.Mobile.Utils
{
    public interface IDateTimeResolver
    {
        /// <summary>
        /// The day the current city's clock reads after moving it by hours, at 00:00 (UTC label).
        /// GetToday(-4) keeps "tonight" until 04:00 the next morning.
        /// </summary>
        DateTimeOffset GetToday(int hours = 0);

        /// <summary>
        /// The start of the current city's calendar day.
        /// </summary>
        DateTimeOffset GetTodayMin();
    }
}
