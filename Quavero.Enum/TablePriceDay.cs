namespace Quavero.Enum
{
    public enum TablePriceDay
    {
        /// <summary>
        /// Sunday is zero to Saturday six, as in System.DayOfWeek, unlike ClubDays.
        /// </summary>
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
