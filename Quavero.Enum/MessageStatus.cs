namespace Quavero.Enum
{
    public enum MessageStatus
    {
        Pending,
        Unread,
        Sent,
        /// <summary>
        /// Failed is fixed at 99, apart from the implicit 0 to 2.
        /// </summary>
        Failed = 99
    }
}
