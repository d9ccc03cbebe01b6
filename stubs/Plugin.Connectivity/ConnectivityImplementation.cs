// Stand-in for the platform implementation of Xam.Plugin.Connectivity: reads this machine's network state
// (System.Net.NetworkInformation) and raises ConnectivityChanged from NetworkChange.
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
	internal sealed class ConnectivityImplementation : IConnectivity
	{
		public ConnectivityImplementation()
		{
			NetworkChange.NetworkAvailabilityChanged += (s, e) =>
				ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
		}

		// True when a network interface other than loopback or tunnel is up.
		public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

		public event ConnectivityChangedEventHandler ConnectivityChanged;
	}
}
