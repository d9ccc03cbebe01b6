namespace Quavero.Mobile.Converters
{
    /// <summary>
    /// The user type's name is its resource key; a type without a text shows its name.
    /// </summary>
    public class UserTypeConverter : ResourceStringConverter
    {
    }
}
