// Stand-in for Android's main (UI) thread and its looper, which Xamarin.Forms posts to: work posted here runs on one
// thread, one item at a time, and async code started here comes back here. An exception that escapes posted work
// (an async void method's, say) would crash the Android app; here it is raised as UnhandledException and written
// to the error output. When the next app starts in this process, this app's process has ended: its main thread stops,
// and what is queued or posted to it never runs.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Quavero.Host.Platform
{
	public sealed class MainThread : SynchronizationContext
	{
		readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
		readonly Thread _thread;
		volatile bool _stopped;

		public MainThread()
		{
			_thread = new Thread(Run) { IsBackground = true, Name = "main" };
			_thread.Start();
		}

		public event Action<Exception> UnhandledException;

		public bool IsCurrent => Thread.CurrentThread == _thread;

		public void Stop() => _stopped = true;

		public override void Post(SendOrPostCallback d, object state)
		{
			if (!_stopped)
				_queue.Add((d, state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (_stopped)
				return;
			if (IsCurrent)
			{
				d(state);
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(_ =>
				{
					try { d(state); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				}, null);
				done.Wait();
			}
			if (error != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
		}

		public override SynchronizationContext CreateCopy() => this;

		public void Post(Action action) => Post(_ => action(), null);

		void Run()
		{
			SetSynchronizationContext(this);
			foreach (var (callback, state) in _queue.GetConsumingEnumerable())
			{
				if (_stopped)
					return;
				try
				{
					callback(state);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
					UnhandledException?.Invoke(e);
				}
			}
		}
	}
}
