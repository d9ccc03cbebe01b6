/*
 * Treats the device as an emulator when its build fingerprint contains "vbox" or "generic". A null
 * fingerprint counts as a real device.
 */
using Android.OS;

using Quavero.Mobile.Services;

using Color = Xamarin.Forms.Color;

namespace Quavero.Mobile.Droid.Services
{
    public class PlatformSpecific : IPlatformSpecific
    {
        public bool CheckIfSimulator()
        {
            if (Build.Fingerprint != null)
            {
                if (Build.Fingerprint.Contains("vbox") || Build.Fingerprint.Contains("generic"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
