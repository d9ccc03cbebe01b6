// Stand-in for the platform implementation of Xam.Plugin.Connectivity: reads this machine's network state
// (System.Net.NetworkInformation) and raises ConnectivityChanged from NetworkChange. Tests (InternalsVisibleTo) take
// the network away and give it back with SetConnected, as a phone loses and finds its connection.
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Plugin.Connectivity.Abstractions;

[assembly: InternalsVisibleTo("Quavero.Tests")]

namespace Plugin.Connectivity
{
	internal sealed class ConnectivityImplementation : IConnectivity
	{
		bool? _connected;

		public ConnectivityImplementation()
		{
			NetworkChange.NetworkAvailabilityChanged += (s, e) =>
				ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
		}

		// True when a network interface other than loopback or tunnel is up, unless SetConnected says otherwise.
		public bool IsConnected => _connected ?? NetworkInterface.GetIsNetworkAvailable();

		public event ConnectivityChangedEventHandler ConnectivityChanged;

		// The connection is lost (false) or found again (true), until set again or cleared (null); a change is
		// raised as ConnectivityChanged.
		internal void SetConnected(bool? connected)
		{
			var wasConnected = IsConnected;
			_connected = connected;
			if (IsConnected != wasConnected)
				ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
		}
	}
}
