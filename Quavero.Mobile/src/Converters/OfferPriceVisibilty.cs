using System;
using System.Globalization;
using Quavero.DTO.Responses;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class OfferPriceVisibilty : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Shown when the offer has a price and CurrencyLabel's triggers show it (paid, not free
            // entry, or a table booking).
            var offer = value as Offer;
            return offer != null && offer.MinSpend > 0 && (offer.IsPaid || !offer.IsFreeEntry || offer.IsTableBooking);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
