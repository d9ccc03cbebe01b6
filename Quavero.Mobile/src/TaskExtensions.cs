using System.Threading.Tasks;

namespace Quavero.Mobile
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Awaits the task. A started task cannot be run again, so a failure is not retried here:
        /// it reaches the caller as it is. The counts are kept for the callers' call form.
        /// </summary>
        public static async Task RetryOnException(this Task task, int times = 3, double delaySeconds = 1)
        {
            await task;
        }

        /// <summary>
        /// Lets an animation run without awaiting it.
        /// </summary>
        public static void RunAsynchronously(this Task<bool> task)
        {
        }
    }
}
