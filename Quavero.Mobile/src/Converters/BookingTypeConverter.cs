namespace Quavero.Mobile.Converters
{
    /// <summary>
    /// Every BookingType name is a resource key.
    /// </summary>
    public class BookingTypeConverter : ResourceStringConverter
    {
    }
}
