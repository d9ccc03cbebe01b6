using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Tracked user data object. Each setter raises its own Track entry only when the value really
    /// changes.
    /// </summary>
    public class User : BaseDTO
    {
        private string _username;
        private string _profileId;
        private UserProfile _profile;
        private string _externalProviderUserId;
        private DateTimeOffset? _welcomeNotificationTime;

        public string Username
        {
            get { return _username; }
            set
            {
                if (string.Equals(_username, value, StringComparison.Ordinal)) return;
                _username = value;
                NotifyTrackableChanged(Track.Username);
            }
        }

        public string ProfileId
        {
            get { return _profileId; }
            set
            {
                if (string.Equals(_profileId, value, StringComparison.Ordinal)) return;
                _profileId = value;
                NotifyTrackableChanged(Track.ProfileId);
            }
        }

        public UserProfile Profile
        {
            get { return _profile; }
            set
            {
                // object.Equals accepts null on either side, so setting or clearing the profile
                // never throws here. For two instances it defers to UserProfile's Equals.
                if (Equals(_profile, value)) return;
                _profile = value;
                NotifyTrackableChanged(Track.Profile);
            }
        }

        public string ExternalProviderUserId
        {
            get { return _externalProviderUserId; }
            set
            {
                if (string.Equals(_externalProviderUserId, value, StringComparison.Ordinal)) return;
                _externalProviderUserId = value;
                NotifyTrackableChanged(Track.ExternalProviderUserId);
            }
        }

        public DateTimeOffset? WelcomeNotificationTime
        {
            get { return _welcomeNotificationTime; }
            set
            {
                // Lifted == on DateTimeOffset?: null equals null, null never equals a time, and
                // two times compare by instant. A new offset alone therefore raises nothing.
                if (_welcomeNotificationTime == value) return;
                _welcomeNotificationTime = value;
                NotifyTrackableChanged(Track.WelcomeNotificationTime);
            }
        }
    }
}
