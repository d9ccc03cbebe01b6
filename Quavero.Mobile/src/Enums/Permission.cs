namespace Quavero.Mobile.Enums
{
    /// <summary>
    /// Unknown is 0, so a default value names no permission. Each member's note gives the platforms
    /// it applies to.
    /// </summary>
    public enum Permission
    {
        /// <summary>
        /// Unknown permission
        /// </summary>
        Unknown,

        /// <summary>
        /// Calendar permission (Android)
        /// </summary>
        Calendar,
        
        /// <summary>
        /// Camera permission (Android)
        /// </summary>
        Camera,

        /// <summary>
        /// Contacts permission (Android)
        /// </summary>
        Contacts,

        /// <summary>
        /// Location permission (Android &amp; iOS)
        /// </summary>
        Location,

        /// <summary>
        /// Microphone permission (Android)
        /// </summary>
        Microphone,

        /// <summary>
        /// Phone permission (Android)
        /// </summary>
        Phone,

        /// <summary>
        /// Photo permission (iOS)
        /// </summary>
        Photos,
        
        /// <summary>
        /// Reminders permission (iOS)
        /// </summary>
        Reminders,

        /// <summary>
        /// Sensors permission (Android)
        /// </summary>
        Sensors,

        /// <summary>
        /// SMS permission (Android)
        /// </summary>
        Sms,

        /// <summary>
        /// Storage (external) permission (android)
        /// </summary>
        Storage,

        /// <summary>
        /// Speech to text permission (iOS)
        /// </summary>
        Speech,
    }
}
