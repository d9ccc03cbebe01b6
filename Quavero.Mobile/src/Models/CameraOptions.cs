using Quavero.Enum;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Numeric values are set explicitly, so reordering the members does not change them.
    /// </summary>
    public enum CameraDevice
    {
        Rear = 0,
        Front = 1,
    }

    public enum VideoQuality
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }
}
