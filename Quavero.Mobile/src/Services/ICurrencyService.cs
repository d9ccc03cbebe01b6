using System.Globalization;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Country overloads return directly; the offer, group and city overloads return tasks because
    /// they start from something other than the country.
    /// </summary>
    public interface ICurrencyService
    {
        Task<string> GetCurrencySymbol(Offer offer);
        Task<string> GetCurrencySymbol(Group group);
        Task<string> GetCurrencySymbol(City city);
        string GetCurrencySymbol(Country country);

        /// <summary>
        /// Symbol is the display sign; the ISO form is the three-letter ISO 4217 code such as EUR.
        /// </summary>
        Task<string> GetISOCurrencySymbol(Offer offer);
        Task<string> GetISOCurrencySymbol(Group group);
        Task<string> GetISOCurrencySymbol(City city);
        string GetISOCurrencySymbol(Country country);

        /// <summary>
        /// Returns the number culture info based on the offer's currency
        /// </summary>
        /// <param name="offer"></param>
        /// <returns></returns>
        Task<CultureInfo> GetCultureInfo(Offer offer);
        Task<CultureInfo> GetCultureInfo(Group group);

        Task<CultureInfo> GetCultureInfo(City city);

        /// <summary>
        /// Returns the number culture info based on the country's currency
        /// </summary>
        /// <param name="country"></param>
        /// <returns></returns>
        CultureInfo GetCultureInfo(Country country);
    }
}
