namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Only text travels in this body; it carries no ErrorMessageType.
    /// </summary>
    public class ErrorMessageResponse
    {
        public string Message { get; set; }
    }
}
