namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Service to fire the App Store rating wizard
    /// </summary>
    public interface IAppStoreService
    {
        /// <summary>
        /// Returns void, so the caller is not told whether the user rated.
        /// </summary>
        void RateApp();
    }
}
