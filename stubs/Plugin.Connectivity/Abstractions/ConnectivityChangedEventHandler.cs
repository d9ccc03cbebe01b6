// Stand-in for Plugin.Connectivity.Abstractions.ConnectivityChangedEventHandler (Xam.Plugin.Connectivity).
namespace Plugin.Connectivity.Abstractions
{
	public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
}
