using System.Collections.Generic;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of the payment page.
    /// </summary>
    public class PaymentPageRequest
    {
        public List<PaymentItem> PaymentItems { get; set; }

        public Country Country { get; set; }

        public string TransactionId { get; set; }

        public string GroupId { get; set; }

        public string GroupInfo { get; set; }
    }
}
