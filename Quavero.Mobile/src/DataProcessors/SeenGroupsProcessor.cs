using System.Collections.Generic;
using Quavero.Mobile.Enums;

namespace Quavero.Mobile.DataProcessors
{
    /// <summary>
    /// Keeps the ids of the groups the promoter has looked at in the Group setting, which clearing
    /// the local cache removes.
    /// </summary>
    public class SeenGroupsProcessor : ISeenGroupsProcessor
    {
        private readonly IApp _app;

        public SeenGroupsProcessor(IApp app)
        {
            _app = app;
        }

        public void SetSeenGroup(string groupId)
        {
            var seenGroupsIds = GetSeenGroupsIds();
            if (seenGroupsIds.Contains(groupId))
                return;

            seenGroupsIds.Add(groupId);
            _app.SetSetting(AppSettings.Group, seenGroupsIds);
        }

        public IList<string> GetSeenGroupsIds()
        {
            return _app.GetSetting(AppSettings.Group, new List<string>());
        }
    }
}
