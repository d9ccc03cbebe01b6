namespace Quavero.Enum
{
    public enum OS
    {
        /// <summary>
        /// Android is zero, the default value; iOS is one.
        /// </summary>
        Android,
        iOS
    }
}
