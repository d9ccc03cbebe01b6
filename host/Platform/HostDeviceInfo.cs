// Stand-in for Xamarin.Forms' Android device info (set up by Forms.Init): the screen of a common phone, 1080 x 1920
// pixels at density 2.625, in portrait as MainActivity fixes it.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quavero.Host.Platform
{
	public class HostDeviceInfo : DeviceInfo
	{
		public const int WidthPixels = 1080;
		public const int HeightPixels = 1920;
		public const float Density = 2.625f;

		public HostDeviceInfo()
		{
			CurrentOrientation = DeviceOrientation.Portrait;
		}

		public override Size PixelScreenSize => new Size(WidthPixels, HeightPixels);

		public override Size ScaledScreenSize => new Size(WidthPixels / Density, HeightPixels / Density);

		public override double ScalingFactor => Density;
	}
}
