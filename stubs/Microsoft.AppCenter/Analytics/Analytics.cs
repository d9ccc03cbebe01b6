// Stand-in for Microsoft.AppCenter.Analytics.Analytics (Microsoft.AppCenter.Analytics). The App Center cloud is
// an outside service and is not rebuilt: once AppCenter.Start has started Analytics, each event is written as one
// line to the trace output; before that, events are dropped, as App Center does.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
	public class Analytics
	{
		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			if (!AppCenter.IsStarted(typeof(Analytics)))
				return;

			var values = properties == null ? string.Empty : string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
			Trace.WriteLine($"Analytics.TrackEvent {name} {{{values}}}", "AppCenter");
		}
	}
}
