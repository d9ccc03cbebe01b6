// Stand-in for Xamarin.Essentials.DeviceInfo (Xamarin.Essentials), whose netstandard build throws: the values of
// this machine.
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
	public static class DeviceInfo
	{
		public static DevicePlatform Platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? new DevicePlatform("Linux")
			: RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? new DevicePlatform("macOS")
			: RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? new DevicePlatform("Windows")
			: DevicePlatform.Unknown;
	}
}
