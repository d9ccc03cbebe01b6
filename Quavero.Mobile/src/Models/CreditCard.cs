namespace Quavero.Mobile.Models
{
    /// <summary>
    /// The card details typed on the payment page, handed to the payment service for a token.
    /// </summary>
    public class CreditCard
    {
        public string Numbers { get; set; }

        public string Month { get; set; }

        public string Year { get; set; }

        public string Cvc { get; set; }

        public string HolderName { get; set; }

        public string PostalCode { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }
    }
}
