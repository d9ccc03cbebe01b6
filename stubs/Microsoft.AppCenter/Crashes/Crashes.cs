// Stand-in for Microsoft.AppCenter.Crashes.Crashes (Microsoft.AppCenter.Crashes): the service type passed to
// AppCenter.Start. Crash reports go nowhere here.
namespace Microsoft.AppCenter.Crashes
{
	public class Crashes
	{
	}
}
