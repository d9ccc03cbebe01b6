using Xamarin.Forms;

namespace Quavero.Mobile
{
    /// <summary>
    /// Per-chat flags kept in app settings, with the group id as key.
    /// </summary>
    internal class ChatConfiguration
    {
        public string GroupId { get; set; }
        public bool IsCallPromoterMessageShow { get; set; }
        public bool IsCallGuestMessageShow { get; set; }

        public ChatConfiguration()
        {
        }

        public ChatConfiguration(string groupId)
        {
            // A stored entry with an empty GroupId counts as none, so both flags stay false.
            var local = (Application.Current as IApp).GetSetting(groupId, new ChatConfiguration());
            if (string.IsNullOrEmpty(local.GroupId))
            {
                GroupId = groupId;
            }
            else
            {
                GroupId = local.GroupId;
                IsCallGuestMessageShow = local.IsCallGuestMessageShow;
                IsCallPromoterMessageShow = local.IsCallPromoterMessageShow;
            }
        }

        /// <summary>
        /// Overwrites the entry stored under GroupId.
        /// </summary>
        public void Save()
        {
            (Application.Current as IApp).SetSetting(GroupId, this);
        }
    }
}
