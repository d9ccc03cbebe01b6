namespace Quavero.Mobile.Models
{
    /// <summary>
    /// The payment service's answer for a card: a token, or the message to show.
    /// </summary>
    public class CreditCardTokenResult
    {
        public bool IsSuccess { get; set; }

        public string Token { get; set; }

        public string ErrorMessage { get; set; }
    }
}
