using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// ClubListingId and ClubListing are set independently, and neither setter updates the other.
    /// </summary>
    public class ClubRequest : BaseDTO
    {
        private string _groupId;
        private string _clubListingId;
        private ClubListing _clubListing;
        private int _sortOrder;

        public string GroupId
        {
            get { return _groupId; }
            set
            {
                if (string.Equals(_groupId, value, StringComparison.Ordinal)) return;
                _groupId = value;
                NotifyTrackableChanged(Track.GroupId);
            }
        }

        public string ClubListingId
        {
            get { return _clubListingId; }
            set
            {
                if (string.Equals(_clubListingId, value, StringComparison.Ordinal)) return;
                _clubListingId = value;
                NotifyTrackableChanged(Track.ClubListingId);
            }
        }

        public ClubListing ClubListing
        {
            get { return _clubListing; }
            set
            {
                if (Equals(_clubListing, value)) return;
                _clubListing = value;
                NotifyTrackableChanged(Track.ClubListing);
            }
        }

        public int SortOrder
        {
            get { return _sortOrder; }
            set
            {
                // SortOrder defaults to 0, so requests that never set it tie on this value.
                if (_sortOrder == value) return;
                _sortOrder = value;
                NotifyTrackableChanged(Track.SortOrder);
            }
        }
    }
}
