using Quavero.Mobile.Models;

namespace Quavero.Mobile.Services
{
    public interface IStripeService
    {
        /// <summary>
        /// Exchanges the card details for a payment-method token.
        /// </summary>
        CreditCardTokenResult GetCreditCardToken(CreditCard card);
    }
}
