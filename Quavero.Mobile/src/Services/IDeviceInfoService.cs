namespace Quavero.Mobile.Services
{
    /// <summary>
    /// This is an example of an interface for a native service. 
    /// A specific implementation exists for each platform.
    /// </summary>
    public interface IDeviceInfoService
    {
        /// <summary>
        /// Both version values are strings, VersionCode included.
        /// </summary>
        string VersionCode { get; }

        string VersionName { get; }

        string PackageName { get; }

        string FullVersionDescription { get; }

        void OpenLink(string link);

        void OpenSettingsPage();
    }
}
