namespace Quavero.Mobile.Enums
{
    /// <summary>
    /// Denied is 0, so a default value reads as denied.
    /// </summary>
    public enum PermissionStatus
    {
        /// <summary>
        /// Permission denied
        /// </summary>
        Denied,

        /// <summary>
        /// App does not request that permission (declared in Info.plist)
        /// </summary>
        Disabled,

        /// <summary>
        /// The user grant the permission
        /// </summary>
        Granted,
        
        /// <summary>
        /// Device restricts access to permission (ie parental)
        /// </summary>
        Restricted,

        /// <summary>
        /// Permission status not available
        /// </summary>
        Unknown
    }
}
