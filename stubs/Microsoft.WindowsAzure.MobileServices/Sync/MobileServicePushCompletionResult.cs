// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.MobileServicePushCompletionResult (Azure Mobile Apps client).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public class MobileServicePushCompletionResult
    {
        internal MobileServicePushCompletionResult(MobileServicePushStatus status, IList<MobileServiceTableOperationError> errors)
        {
            Status = status;
            Errors = new ReadOnlyCollection<MobileServiceTableOperationError>(errors);
        }

        public MobileServicePushStatus Status { get; }

        public ReadOnlyCollection<MobileServiceTableOperationError> Errors { get; }
    }
}
