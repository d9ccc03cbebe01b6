// Stand-in for Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs (Xam.Plugin.Connectivity).
using System;

namespace Plugin.Connectivity.Abstractions
{
	public class ConnectivityChangedEventArgs : EventArgs
	{
		public bool IsConnected { get; set; }
	}
}
