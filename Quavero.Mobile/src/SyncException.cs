using System;

namespace Quavero.Mobile
{
    public class SyncException : Exception
    {
        /// <summary>
        /// Uses a generic message and keeps the cause as InnerException.
        /// </summary>
        public SyncException(Exception exception)
            : this($"{nameof(SyncException)} thrown.",
                  exception)
        {
        }

        public SyncException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public SyncException(string message)
            : base(message)
        {
        }
    }
}
