namespace Quavero.DTO.Responses
{
    /// <summary>
    /// App-level error the service sends as the JSON text of ErrorMessageResponse.Message.
    /// </summary>
    public class ErrorMessage
    {
        public ErrorMessageType ErrorType { get; set; }

        public string ClientMessage { get; set; }
    }
}
