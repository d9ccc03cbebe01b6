namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Device utilities for the shared views.
    /// </summary>
    public class UtilityImplementation
    {
        public static UtilityImplementation Current { get; } = new UtilityImplementation();

        /// <summary>
        /// Hides the on-screen keyboard. The Android head did this through its input manager;
        /// a host without an on-screen keyboard has nothing to hide.
        /// </summary>
        public void HideKeyboard()
        {
        }
    }
}
