using Quavero.Enum;

namespace Quavero.DTO.Requests
{
    /// <summary>
    /// Amount and Currency are separate fields. An omitted Amount arrives as 0 and an omitted
    /// Currency as null.
    /// </summary>
    public class StripePaymentRequest
    {
        public string PaymentMethodId { get; set; }

        public string PaymentIntentId { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string UserPhoneNumber { get; set; }

        public OS Os { get; set; }

        public decimal Amount { get; set; }

        public string Currency { get; set; }

        public string GroupId { get; set; }

        public string TransactionId { get; set; }

        public string GroupInfo { get; set; }

        public string ReturnUrl { get; set; }
    }
}
