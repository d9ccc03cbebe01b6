/*
 * Formats a decimal as currency in a given culture with no decimal places, and can swap the
 * culture's symbol for another.
 */
using System.Globalization;

namespace Quavero.DTO.Extensions
{
    public static class DecimalExtensions
    {
        public static string ToCurrency(this decimal value, CultureInfo cultureInfo, string currencySymbol = null)
        {
            // C0 rounds to whole units, so 12.6 in en-US gives "$13".
            var val = string.Format(cultureInfo, "{0:C0}", value);

            if (!string.IsNullOrEmpty(currencySymbol))
            {
                // Every occurrence of the culture's symbol is replaced.
                val = val.Replace(cultureInfo.NumberFormat.CurrencySymbol, currencySymbol);
            }

            return val;
        }
    }
}
