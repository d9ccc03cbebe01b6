// Stand-in for Plugin.Connectivity.CrossConnectivity (Xam.Plugin.Connectivity): the connectivity of this machine.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		static readonly Lazy<IConnectivity> implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

		public static IConnectivity Current => implementation.Value;
	}
}
