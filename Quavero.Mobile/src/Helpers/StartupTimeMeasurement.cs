using System.Diagnostics;

namespace Quavero.Mobile.Helpers
{
    /// <summary>
    /// One measurement per process: after Commit, calls to Start, Stop and Commit do nothing. Start
    /// restarts the stopwatch, discarding any earlier elapsed time.
    /// </summary>
    public static class StartupTimeMeasurement
    {
        private static readonly Stopwatch Stopwatch;
        private static bool _isCommitted;

        static StartupTimeMeasurement()
        {
            Stopwatch = new Stopwatch();
        }

        public static void Start()
        {
            if (_isCommitted)
            {
                return;
            }
            Stopwatch.Restart();
        }

        public static void Stop()
        {
            if (_isCommitted)
            {
                return;
            }
            Stopwatch.Stop();
        }

        public static void Commit()
        {
            if (_isCommitted)
            {
                return;
            }
            Stop();
            PostData();

            _isCommitted = true;
        }

        private static void PostData()
        {
        }
    }
}
