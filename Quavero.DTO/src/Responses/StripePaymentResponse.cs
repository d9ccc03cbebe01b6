namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Plain result holder. Unlike the tracked data objects, its setters raise no change
    /// notifications.
    /// </summary>
    public class StripePaymentResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public string ReturnUrl { get; set; }
    }
}
