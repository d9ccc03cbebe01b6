namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Members are numbered 0 to 3 in order. Json.NET writes enums as these numbers by default, so
    /// reordering changes what stored values mean.
    /// </summary>
    public enum ErrorMessageType
    {
        Error,
        Warning,
        Logout,
        Suspended
    }
}
