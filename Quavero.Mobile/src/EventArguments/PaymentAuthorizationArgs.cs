using System;

namespace Quavero.Mobile.EventArguments
{
    /// <summary>
    /// Raised when the payment provider redirects back to the app with the authorisation result.
    /// </summary>
    public class PaymentAuthorizationArgs : EventArgs
    {
        public Uri Uri { get; set; }
    }
}
