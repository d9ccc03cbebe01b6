using System;
using System.IO;

namespace Quavero.Tests.Support
{
	// What is written to the error output while it is open: the host writes there an exception that escapes the app's
	// main thread (one that would end the app on a phone).
	public sealed class ErrorLines : StringWriter
	{
		readonly TextWriter _previous = Console.Error;

		public ErrorLines() => Console.SetError(Synchronized(this));

		protected override void Dispose(bool disposing)
		{
			Console.SetError(_previous);
			base.Dispose(disposing);
		}
	}
}
