// Stand-in for Microsoft.AppCenter.AppCenter (Microsoft.AppCenter). The App Center cloud is an outside service and
// is not rebuilt: Start records which services were started, and those services write to the trace output.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		static readonly HashSet<Type> startedServices = new HashSet<Type>();

		public static void Start(string appSecret, params Type[] services)
		{
			lock (startedServices)
				startedServices.UnionWith(services);
		}

		internal static bool IsStarted(Type service)
		{
			lock (startedServices)
				return startedServices.Contains(service);
		}
	}
}
