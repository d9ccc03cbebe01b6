using System;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// UserProfileId and UserProfile are set independently, and neither setter updates the other.
    /// </summary>
    public class Media : BaseDTO
    {
        private string _url;
        private string _thumbnailUrl;
        private MediaType _type;
        private string _userProfileId;
        private UserProfile _userProfile;

        public string Url
        {
            get { return _url; }
            set
            {
                if (string.Equals(_url, value, StringComparison.Ordinal)) return;
                _url = value;
                NotifyTrackableChanged(Track.Url);
            }
        }

        /// <summary>
        /// ThumbnailUrl is kept apart from Url, so changing Url leaves the thumbnail as it was.
        /// </summary>
        public string ThumbnailUrl
        {
            get { return _thumbnailUrl; }
            set
            {
                if (string.Equals(_thumbnailUrl, value, StringComparison.Ordinal)) return;
                _thumbnailUrl = value;
                NotifyTrackableChanged(Track.ThumbnailUrl);
            }
        }

        /// <summary>
        /// Type holds MediaType's 0 value when unset.
        /// </summary>
        public MediaType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                _type = value;
                NotifyTrackableChanged(Track.Type);
            }
        }

        public string UserProfileId
        {
            get { return _userProfileId; }
            set
            {
                if (string.Equals(_userProfileId, value, StringComparison.Ordinal)) return;
                _userProfileId = value;
                NotifyTrackableChanged(Track.UserProfileId);
            }
        }

        public UserProfile UserProfile
        {
            get { return _userProfile; }
            set
            {
                if (Equals(_userProfile, value)) return;
                _userProfile = value;
                NotifyTrackableChanged(Track.UserProfile);
            }
        }
    }
}
