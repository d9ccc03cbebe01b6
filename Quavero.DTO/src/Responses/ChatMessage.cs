/*
 * Holds one chat message as a change-tracked object: each settable property keeps its value in a
 * private field and, only when the new value differs from the stored one, records the change by
 * passing a Track key to NotifyTrackableChanged, inherited from BaseDTO. Id strings are compared
 * ordinally, object references and the nullable date with object.Equals, and enums with ==. Each
 * id property is stored apart from its matching object property, so setting one never fills in the
 * other. Message and MessageDate also raise the keys of the computed DisplayMessage and OrderDate,
 * and three properties are left out of JSON.
 */
using System;
using System.Diagnostics;
using Quavero.DTO;
using Quavero.Enum;
using Quavero.Res;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses {
    /// <summary>
    /// One chat message. It can be tied to users, a group, an event, an offer or a chat room
    /// through paired id and object properties.
    /// </summary>
    public class ChatMessage : BaseDTO {
        /// <summary>
        /// Each backing field is hidden from the debugger's variable view, so inspecting a message
        /// shows only the public properties; in this class every field is written only inside its
        /// own property setter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User from;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fromUserId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User to;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string toUserId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string groupId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Group group;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string eventId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Event eventItem;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string message;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string attachmentLink;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string thumbnailLink;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChatAttachmentType attachmentType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string chatRoomId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MessageStatus status;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lastMessageDescription;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset? messageDate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string offerId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Offer offer;

        /// <summary>
        /// From and FromUserId are stored separately: setting the User object does not fill in
        /// FromUserId, and setting the id does not load or clear From, so callers that need both
        /// must set both; the same holds for To, Group, Event and Offer with their ids.
        /// </summary>
        public User From {
            get {
                return this.from;
            }
            set {
                // object.Equals gives true for the same reference or two nulls, false when only
                // one side is null, and otherwise uses the User type's own Equals, so an equal but
                // distinct User instance counts as unchanged and is not stored.
                if (object.Equals(this.from, value))
                    return;
                this.from = value;
                this.NotifyTrackableChanged(Track.From);
            }
        }

        public string FromUserId {
            get {
                return this.fromUserId;
            }
            set {
                // Ordinal comparison means ids that differ only in letter case count as a change
                // and raise FromUserId; null and null are equal, so clearing an id that is already
                // null does nothing.
                if (string.Equals(this.fromUserId, value, StringComparison.Ordinal))
                    return;
                this.fromUserId = value;
                this.NotifyTrackableChanged(Track.FromUserId);
            }
        }

        public User To {
            get {
                return this.to;
            }
            set {
                if (object.Equals(this.to, value))
                    return;
                this.to = value;
                this.NotifyTrackableChanged(Track.To);
            }
        }

        public string ToUserId {
            get {
                return this.toUserId;
            }
            set {
                if (string.Equals(this.toUserId, value, StringComparison.Ordinal))
                    return;
                this.toUserId = value;
                this.NotifyTrackableChanged(Track.ToUserId);
            }
        }

        /// <summary>
        /// A message can carry a group id, an event id, an offer id and a chat room id at once;
        /// nothing here requires that only one of them is set.
        /// </summary>
        public string GroupId {
            get {
                return this.groupId;
            }
            set {
                if (string.Equals(this.groupId, value, StringComparison.Ordinal))
                    return;
                this.groupId = value;
                this.NotifyTrackableChanged(Track.GroupId);
            }
        }

        public Group Group {
            get {
                return this.group;
            }
            set {
                if (object.Equals(this.group, value))
                    return;
                this.group = value;
                this.NotifyTrackableChanged(Track.Group);
            }
        }

        public string EventId {
            get {
                return this.eventId;
            }
            set {
                if (string.Equals(this.eventId, value, StringComparison.Ordinal))
                    return;
                this.eventId = value;
                this.NotifyTrackableChanged(Track.EventId);
            }
        }

        public Event Event {
            get {
                return this.eventItem;
            }
            set {
                if (object.Equals(this.eventItem, value))
                    return;
                this.eventItem = value;
                this.NotifyTrackableChanged(Track.Event);
            }
        }

        public string Message {
            get {
                return this.message;
            }
            set {
                // Under ordinal equality a null Message and an empty one are different values, so
                // switching between them raises both DisplayMessage and Message.
                if (string.Equals(this.message, value, StringComparison.Ordinal))
                    return;
                this.message = value;
                // DisplayMessage is derived from Message, so it is raised first, ahead of Message
                // itself, so that listeners bound to either one refresh.
                this.NotifyTrackableChanged(Track.DisplayMessage);
                this.NotifyTrackableChanged(Track.Message);
            }
        }

        public string AttachmentLink {
            get {
                return this.attachmentLink;
            }
            set {
                if (string.Equals(this.attachmentLink, value, StringComparison.Ordinal))
                    return;
                this.attachmentLink = value;
                this.NotifyTrackableChanged(Track.AttachmentLink);
            }
        }

        public string ThumbnailLink {
            get {
                return this.thumbnailLink;
            }
            set {
                if (string.Equals(this.thumbnailLink, value, StringComparison.Ordinal))
                    return;
                this.thumbnailLink = value;
                this.NotifyTrackableChanged(Track.ThumbnailLink);
            }
        }

        /// <summary>
        /// AttachmentType is not linked to AttachmentLink or ThumbnailLink; setting a link leaves
        /// the type unchanged, and until it is set it holds the enum's default zero value.
        /// </summary>
        public ChatAttachmentType AttachmentType {
            get {
                return this.attachmentType;
            }
            set {
                if (this.attachmentType == value)
                    return;
                this.attachmentType = value;
                this.NotifyTrackableChanged(Track.AttachmentType);
            }
        }

        public string ChatRoomId {
            get {
                return this.chatRoomId;
            }
            set {
                if (string.Equals(this.chatRoomId, value, StringComparison.Ordinal))
                    return;
                this.chatRoomId = value;
                this.NotifyTrackableChanged(Track.ChatRoomId);
            }
        }

        public MessageStatus Status {
            get {
                return this.status;
            }
            set {
                // Setting the status the message already has raises nothing; only a different enum
                // value is stored and reported.
                if (this.status == value)
                    return;
                this.status = value;
                this.NotifyTrackableChanged(Track.Status);
            }
        }

        /// <summary>
        /// Not serialized. A message starting with "blocked:" is shown as the localized
        /// ContactInfoNotAllowed text instead of its own content. The prefix check is
        /// case-sensitive and uses the current culture; null, empty or whitespace messages are
        /// returned unchanged.
        /// </summary>
        [JsonIgnore]
        public string DisplayMessage {
            get {
                // Example: "blocked:42" gives ContactInfoNotAllowed, while "Blocked:42" and "
                // blocked:42" with a leading space do not match and come back as they are; the
                // whitespace check runs first, so StartsWith is never called on null.
                if (!string.IsNullOrWhiteSpace(this.Message) && this.Message.StartsWith("blocked:"))
                    return QuaveroRes.ContactInfoNotAllowed;
                return this.Message;
            }
        }

        /// <summary>
        /// Not serialized, so this value is kept on the client only and never reaches the server.
        /// </summary>
        [JsonIgnore]
        public string LastMessageDescription {
            get {
                return this.lastMessageDescription;
            }
            set {
                if (string.Equals(this.lastMessageDescription, value, StringComparison.Ordinal))
                    return;
                this.lastMessageDescription = value;
                this.NotifyTrackableChanged(Track.LastMessageDescription);
            }
        }

        /// <summary>
        /// Not serialized. CreatedAt, inherited from BaseDTO, takes precedence; MessageDate is used
        /// only while CreatedAt is null. Both null gives null.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset? OrderDate {
            get {
                DateTimeOffset? createdAt = this.CreatedAt;
                return createdAt ?? this.MessageDate;
            }
        }

        public DateTimeOffset? MessageDate {
            get {
                return this.messageDate;
            }
            set {
                // The nullable values are boxed for object.Equals: two nulls are equal, and two
                // dates are equal when they mark the same UTC instant, so the same moment given
                // with another offset is not stored and the stored offset stays as it was.
                if (object.Equals(this.messageDate, value))
                    return;
                this.messageDate = value;
                // OrderDate can fall back to MessageDate, so it is raised as well. A change to
                // CreatedAt does not raise OrderDate here.
                this.NotifyTrackableChanged(Track.OrderDate);
                this.NotifyTrackableChanged(Track.MessageDate);
            }
        }

        public string OfferId {
            get {
                return this.offerId;
            }
            set {
                if (string.Equals(this.offerId, value, StringComparison.Ordinal))
                    return;
                this.offerId = value;
                this.NotifyTrackableChanged(Track.OfferId);
            }
        }

        public Offer Offer {
            get {
                return this.offer;
            }
            set {
                if (object.Equals(this.offer, value))
                    return;
                this.offer = value;
                this.NotifyTrackableChanged(Track.Offer);
            }
        }

        public override string ToString() {
            // Null-safe: any missing user or username gives the fallback text.
            if ((this.From != null ? this.From.Username : null) == null || (this.To != null ? this.To.Username : null) == null)
                return "Unknown Username";
            // Example: From.Username "u1" and To.Username "u2" give "u1@u2".
            return string.Format("{0}@{1}", this.From.Username, this.To.Username);
        }
    }
}
