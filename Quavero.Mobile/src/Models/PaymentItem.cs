using Quavero.DTO.Extensions;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A line of the payment page: what is paid and how much, in the country's currency.
    /// </summary>
    public class PaymentItem
    {
        public string Description { get; set; }

        public decimal Value { get; set; }

        public Country Country { get; set; }

        public string ValueDescription => Value.ToCurrency(Country?.CultureInfo, Country?.CurrencySymbol);
    }
}
