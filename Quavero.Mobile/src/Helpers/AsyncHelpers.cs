using System;
using System.Threading.Tasks;

namespace Quavero.Mobile.Helpers
{
    /// <summary>
    /// Runs async work to completion from synchronous code. The work runs on the thread pool, so
    /// waiting for it cannot deadlock on the caller's synchronization context.
    /// </summary>
    public static class AsyncHelpers
    {
        public static void RunSync(Func<Task> task)
        {
            Task.Run(task).GetAwaiter().GetResult();
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
