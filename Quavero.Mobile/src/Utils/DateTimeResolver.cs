using System;

namespace Quavero.Mobile.Utils
{
    /// <summary>
    /// Days are taken from the current city's clock (City.CurrentDateTime), or UTC when no city is
    /// chosen yet, and given as dates at 00:00 with a zero offset, as party dates are stored.
    /// </summary>
    public class DateTimeResolver : IDateTimeResolver
    {
        private readonly IApp _app;

        public DateTimeResolver(IApp app)
        {
            _app = app;
        }

        public DateTimeOffset GetToday(int hours = 0)
        {
            var now = _app.CurrentCity?.CurrentDateTime ?? DateTime.UtcNow;
            return new DateTimeOffset(now.AddHours(hours).Date, TimeSpan.Zero);
        }

        public DateTimeOffset GetTodayMin()
        {
            return GetToday();
        }
    }
}
