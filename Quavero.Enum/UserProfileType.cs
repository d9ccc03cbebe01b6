namespace Quavero.Enum
{
    public enum UserProfileType
    {
        /// <summary>
        /// Values are implicit from zero; Quavero is the default value.
        /// </summary>
        Quavero,
        App,
        Customer,
        Guest,
        Host,
        Rep,
        Invited,
        Public
    }
}
