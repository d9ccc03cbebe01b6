namespace Quavero.Enum
{
    public enum Severity
    {
        /// <summary>
        /// Values run from Message at zero to Critical at five.
        /// </summary>
        Message,
        Information,
        Low,
        Warning,
        Error,
        Critical
    }
}
