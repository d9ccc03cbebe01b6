namespace Quavero.Enum
{
    public enum MediaType
    {
        /// <summary>
        /// Values are implicit from zero; Image is the default value.
        /// </summary>
        Image,
        Profile,
        ProfileHead
    }
}
