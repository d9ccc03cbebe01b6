namespace Quavero.API.Azure.Helpers
{
    /// <summary>
    /// Declared in Quavero.API.Azure.Helpers, not a DTO namespace, so callers import that
    /// namespace.
    /// </summary>
    public enum PhoneNumberFormat
    {
        /// <summary>
        /// E.164 is "+", the country code and the national number, with no spaces and at most 15
        /// digits.
        /// </summary>
        E164
    }
}
