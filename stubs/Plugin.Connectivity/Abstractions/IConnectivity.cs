// Stand-in for Plugin.Connectivity.Abstractions.IConnectivity (Xam.Plugin.Connectivity).
namespace Plugin.Connectivity.Abstractions
{
	public interface IConnectivity
	{
		bool IsConnected { get; }

		event ConnectivityChangedEventHandler ConnectivityChanged;
	}
}
