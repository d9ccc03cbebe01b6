using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.Enum;

namespace Quavero.DTO.Helpers
{
    /// <summary>
    /// Picks the table prices that apply to a club on a date, most specific first: the club's
    /// prices for that date, the city's for that date, the club's for that weekday, then the
    /// city's for that weekday. The weekday is TablePriceDay with the number of DayOfWeek.
    /// </summary>
    public abstract class TablePriceHelper<T>
    {
        protected abstract Task<List<T>> GetTablePriceByClubAndDate(string clubId, DateTime date);

        protected abstract Task<List<T>> GetTablePriceByCityAndDate(string cityId, DateTime date);

        protected abstract Task<List<T>> GetTablePriceByClubAndDayOrAny(string clubId, TablePriceDay tablePriceDay);

        protected abstract Task<List<T>> GetTablePriceByCityAndDayOrAny(string cityId, TablePriceDay tablePriceDay);

        public async Task<List<T>> GetTablePrices(string clubId, string cityId, DateTime date)
        {
            var day = (TablePriceDay)(int)date.DayOfWeek;

            var prices = await GetTablePriceByClubAndDate(clubId, date);
            if (!prices.Any())
                prices = await GetTablePriceByCityAndDate(cityId, date);
            if (!prices.Any())
                prices = await GetTablePriceByClubAndDayOrAny(clubId, day);
            if (!prices.Any())
                prices = await GetTablePriceByCityAndDayOrAny(cityId, day);

            return prices;
        }
    }
}
