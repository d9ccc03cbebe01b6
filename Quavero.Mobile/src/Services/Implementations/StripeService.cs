// Stand-in for the Stripe payment service (an outside billing service, not rebuilt here). Like Stripe, it refuses
// a card number that fails the card check; any other card it answers as Stripe answers for a card it cannot
// charge, unless a test's own call set ChargesCards, when it hands out a payment-method token for the card.
using System;
using CreditCardValidator;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.Services.Implementations
{
    public class StripeService : IStripeService
    {
        /// <summary>
        /// Off unless a test sets it: every card is then declined.
        /// </summary>
        public static bool ChargesCards { get; set; }

        public CreditCardTokenResult GetCreditCardToken(CreditCard card)
        {
            if (!new CreditCardDetector(card.Numbers).IsValid())
                return new CreditCardTokenResult { ErrorMessage = "Your card number is incorrect." };

            if (!ChargesCards)
                return new CreditCardTokenResult { ErrorMessage = "Your card was declined." };

            return new CreditCardTokenResult { IsSuccess = true, Token = "pm_" + Guid.NewGuid().ToString("N") };
        }
    }
}
