using Quavero.Enum;
using Xamarin.Forms;

namespace Quavero.Mobile
{
    public static class TargetPlatformExtensions
    {
        public static OS ToClientType(this TargetPlatform platform)
        {
            return platform == TargetPlatform.iOS ? OS.iOS : OS.Android;
        }
    }
}
