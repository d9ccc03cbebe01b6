namespace Quavero.Enum
{
    public enum LoginProvider
    {
        /// <summary>
        /// None is zero, the default for an unset provider.
        /// </summary>
        None,
        Quavero,
        Facebook,
        Google
    }
}
