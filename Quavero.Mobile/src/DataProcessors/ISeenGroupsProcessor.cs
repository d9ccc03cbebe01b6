using System.Collections.Generic;

namespace Quavero.Mobile.DataProcessors
{
    /// <summary>
    /// Records group ids marked as seen and returns the recorded ids.
    /// </summary>
    public interface ISeenGroupsProcessor
    {
        void SetSeenGroup(string groupId);
        IList<string> GetSeenGroupsIds();
    }
}
