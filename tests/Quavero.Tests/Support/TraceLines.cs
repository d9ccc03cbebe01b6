using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Quavero.Tests.Support
{
	// The lines written to the trace output (App Center's events, the logging service's reports) while it is open.
	public sealed class TraceLines : TraceListener
	{
		readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();

		public TraceLines() => Trace.Listeners.Add(this);

		public List<string> Lines => _lines.ToList();

		public string Find(string text) => _lines.FirstOrDefault(l => l.Contains(text));

		public override void Write(string message) => _lines.Enqueue(message);

		public override void WriteLine(string message) => _lines.Enqueue(message);

		protected override void Dispose(bool disposing)
		{
			Trace.Listeners.Remove(this);
			base.Dispose(disposing);
		}
	}
}
