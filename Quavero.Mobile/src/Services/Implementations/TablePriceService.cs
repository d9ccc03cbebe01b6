using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using System;
using System.Linq;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Services.Implementations
{
    public class TablePriceService : TablePriceHelper<TablePrice>, ITablePriceService
    {
        private readonly IClubRepository _clubRepository;
        private readonly ICityRepository _cityRepository;

        public TablePriceService(IClubRepository clubRepository, ICityRepository cityRepository, IInsightsService insightsService)
        {
            _clubRepository = clubRepository;
            _cityRepository = cityRepository;
        }

        /// <summary>
        /// Matches undeleted prices dated on the given day. It is compared against
        /// s.Date.Value.Date, so date must have no time part; a date at 14:00 never matches.
        /// </summary>
        protected async override Task<System.Collections.Generic.List<TablePrice>> GetTablePriceByClubAndDate(string clubId, DateTime date)
        {
            var club = await _clubRepository.Get(clubId);
            if (club != null && club.TablePrices != null)
            {
                return club.TablePrices.Where<TablePrice>((s) =>
                {
                    if (s.Deleted == false && s.Date != null && s.Date.Value.Date == date)
                        return true;
                    return false;
                }).ToList();
            }
            // A missing club or price list gives an empty list, never null.
            return new System.Collections.Generic.List<TablePrice>();

        }

        /// <summary>
        /// Uses the same day match as the club lookup, but keeps only city-wide prices; entries
        /// with a LocationId are excluded.
        /// </summary>
        protected async override Task<System.Collections.Generic.List<TablePrice>> GetTablePriceByCityAndDate(string cityId, DateTime date)
        {
            var city = await _cityRepository.Get(cityId);
            if (city != null && city.TablePrices != null)
            {
                return city.TablePrices.Where<TablePrice>((s) =>
                {
                    if (s.Deleted == false && s.Date != null)
                    {
                        if (s.Date.Value.Date == date)
                        {
                            return s.LocationId == null;
                        }
                    }
                    return false;
                }).ToList();
            }
            return new System.Collections.Generic.List<TablePrice>();

        }

        /// <summary>
        /// This is the weekday lookup, so only undated prices count. A dated price that falls on
        /// the same weekday is not returned here.
        /// </summary>
        protected async override Task<System.Collections.Generic.List<TablePrice>> GetTablePriceByClubAndDayOrAny(string clubId, TablePriceDay tablePriceDay)
        {
            var club = await _clubRepository.Get(clubId);
            if (club != null && club.TablePrices != null)
            {
                return club.TablePrices.Where<TablePrice>((s) =>
                {
                    if (s.Deleted == false && s.Date == null && s.Day == tablePriceDay)
                        return true;
                    return false;
                }).ToList();
            }
            return new System.Collections.Generic.List<TablePrice>();

        }

        /// <summary>
        /// City-wide weekday prices are those that are undated, match the day and have no
        /// LocationId.
        /// </summary>
        protected async override Task<System.Collections.Generic.List<TablePrice>> GetTablePriceByCityAndDayOrAny(string cityId, TablePriceDay tablePriceDay)
        {
            var city = await _cityRepository.Get(cityId);
            if (city != null && city.TablePrices != null)
            {
                return city.TablePrices.Where<TablePrice>((s) =>
                {
                    if (s.Deleted == false)
                    {
                        if (s.Date == null && s.Day == tablePriceDay)
                        {
                            return s.LocationId == null;
                        }
                    }
                    return false;
                }).ToList();
            }
            return new System.Collections.Generic.List<TablePrice>();

        }

        /// <summary>
        /// Exposes the inherited GetTablePrices through ITablePriceService.
        /// </summary>
        Task<System.Collections.Generic.List<TablePrice>> ITablePriceService.GetTablePrices(string clubId, string cityId, DateTime date)
        {
            return base.GetTablePrices(clubId, cityId, date);
        }
    }
}
