using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    public interface ITablePriceService
    {
        Task<List<TablePrice>> GetTablePrices(string clubId, string cityId, DateTime date);
    }
}
