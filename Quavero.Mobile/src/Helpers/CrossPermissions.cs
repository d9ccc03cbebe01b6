using Quavero.Mobile.Services;

namespace Quavero.Mobile.Helpers
{
    /// <summary>
    /// Holds a service assigned elsewhere. Current stays null until it is set.
    /// </summary>
    public static class CrossPermissions
    {
        private static IPermissionService _current;

        public static IPermissionService Current
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
            }
        }
    }
}
