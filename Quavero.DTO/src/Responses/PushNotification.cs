using System;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Data object for a received push notification. Every setter compares the new value with the
    /// stored one and returns without notifying when they match, so reassigning a value never
    /// raises a change.
    /// </summary>
    public class PushNotification : BaseDTO
    {
        private PushNotificationType _type;
        private string _message;
        private string _icon;
        private string _additionalData;
        private string _attachmentLink;
        private string _thumbnailLink;
        private string _toId;
        private bool _isPublic;
        private DateTimeOffset _receivedDate;

        public PushNotification()
        {
        }

        /// <summary>
        /// Builds a notification from a push payload, where the type arrives as text: a type
        /// name or its number.
        /// </summary>
        public PushNotification(string message, string type, string additionalData)
        {
            Message = message;
            // This Enum.Parse overload is case-sensitive and throws on null, empty,
            // whitespace-only or unknown text. A numeric string such as "99" is accepted even when
            // no member has that value, and yields a Type outside the named members.
            Type = (PushNotificationType)System.Enum.Parse(typeof(PushNotificationType), type);
            AdditionalData = additionalData;
        }

        public PushNotificationType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                _type = value;
                NotifyTrackableChanged(Track.Type);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                // Ordinal comparison: text differing only in case, such as "Hi" and "hi", counts
                // as a change, and so does null against "".
                if (string.Equals(_message, value, StringComparison.Ordinal)) return;
                _message = value;
                NotifyTrackableChanged(Track.Message);
            }
        }

        public string Icon
        {
            get { return _icon; }
            set
            {
                if (string.Equals(_icon, value, StringComparison.Ordinal)) return;
                _icon = value;
                NotifyTrackableChanged(Track.Icon);
            }
        }

        public string AdditionalData
        {
            get { return _additionalData; }
            set
            {
                if (string.Equals(_additionalData, value, StringComparison.Ordinal)) return;
                _additionalData = value;
                NotifyTrackableChanged(Track.AdditionalData);
            }
        }

        public string AttachmentLink
        {
            get { return _attachmentLink; }
            set
            {
                if (string.Equals(_attachmentLink, value, StringComparison.Ordinal)) return;
                _attachmentLink = value;
                NotifyTrackableChanged(Track.AttachmentLink);
            }
        }

        public string ThumbnailLink
        {
            get { return _thumbnailLink; }
            set
            {
                if (string.Equals(_thumbnailLink, value, StringComparison.Ordinal)) return;
                _thumbnailLink = value;
                NotifyTrackableChanged(Track.ThumbnailLink);
            }
        }

        public string ToId
        {
            get { return _toId; }
            set
            {
                if (string.Equals(_toId, value, StringComparison.Ordinal)) return;
                _toId = value;
                NotifyTrackableChanged(Track.ToId);
            }
        }

        public bool IsPublic
        {
            get { return _isPublic; }
            set
            {
                if (_isPublic == value) return;
                _isPublic = value;
                NotifyTrackableChanged(Track.IsPublic);
            }
        }

        public DateTimeOffset ReceivedDate
        {
            get { return _receivedDate; }
            set
            {
                // DateTimeOffset == compares instants only. 12:00 +00:00 and 14:00 +02:00 are
                // equal, so assigning the second keeps the stored offset and raises nothing.
                if (_receivedDate == value) return;
                _receivedDate = value;
                NotifyTrackableChanged(Track.ReceivedDate);
            }
        }
    }
}
