// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.MobileServicePushFailedException (Azure Mobile Apps client):
// raised when a push was cancelled or left errors that the handler did not mark handled.
using System;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public class MobileServicePushFailedException : Exception
    {
        internal MobileServicePushFailedException(MobileServicePushCompletionResult pushResult)
            : base("Push operation has failed. See the PushResult for details.")
        {
            PushResult = pushResult;
        }

        public MobileServicePushCompletionResult PushResult { get; }
    }
}
