using Quavero.Enum;

namespace Quavero.DTO.Requests
{
    /// <summary>
    /// Unset enum properties arrive as their 0 value, so FeedbackType and ClientType are never
    /// null.
    /// </summary>
    public class SendFeedbackRequest
    {
        public FeedbackType FeedbackType { get; set; }

        public string Feedback { get; set; }

        public string UserEmail { get; set; }

        public OS ClientType { get; set; }
    }
}
