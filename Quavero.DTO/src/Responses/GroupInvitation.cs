/*
 * Holds one group invitation as a change-tracked JSON data object. Each settable property keeps
 * its value in a hidden backing field and, only when the new value differs, reports the change
 * through NotifyTrackableChanged from BaseDTO. IsOrganizer and IsMissingPhoto are computed from
 * stored values and kept out of JSON, so the setters of their inputs report them too. ToString
 * builds a sender@recipient label.
 */
using System;
using System.Diagnostics;
using Quavero.DTO;
using Quavero.Enum;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses {
    public class GroupInvitation : BaseDTO {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User from;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fromId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User to;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string toId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string groupId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GroupInvitationStatus status;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UserProfile toProfile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string toProfileId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset lastChatCheck;

        public User From {
            get {
                return this.from;
            }
            set {
                // The equality test keeps repeated assignment of the same value from raising a
                // notification; the comparison uses the User type's Equals.
                if (object.Equals(this.from, value))
                    return;
                this.from = value;
                this.NotifyTrackableChanged(Track.From);
            }
        }

        public string FromId {
            get {
                return this.fromId;
            }
            set {
                if (string.Equals(this.fromId, value, StringComparison.Ordinal))
                    return;
                this.fromId = value;
                // IsOrganizer is derived from FromId and ToId, so it is reported, before FromId
                // itself, whenever the sender id changes.
                this.NotifyTrackableChanged(Track.IsOrganizer);
                this.NotifyTrackableChanged(Track.FromId);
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

        public string ToId {
            get {
                return this.toId;
            }
            set {
                if (string.Equals(this.toId, value, StringComparison.Ordinal))
                    return;
                this.toId = value;
                // ToId is the other input of IsOrganizer, hence the same pair of notifications.
                this.NotifyTrackableChanged(Track.IsOrganizer);
                this.NotifyTrackableChanged(Track.ToId);
            }
        }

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

        public GroupInvitationStatus Status {
            get {
                return this.status;
            }
            set {
                if (this.status == value)
                    return;
                this.status = value;
                this.NotifyTrackableChanged(Track.Status);
            }
        }

        public UserProfile ToProfile {
            get {
                return this.toProfile;
            }
            set {
                if (object.Equals(this.toProfile, value))
                    return;
                this.toProfile = value;
                // IsMissingPhoto reads the picture count of ToProfile, so replacing the profile
                // also reports that derived value.
                this.NotifyTrackableChanged(Track.IsMissingPhoto);
                this.NotifyTrackableChanged(Track.ToProfile);
            }
        }

        public string ToProfileId {
            get {
                return this.toProfileId;
            }
            set {
                if (string.Equals(this.toProfileId, value, StringComparison.Ordinal))
                    return;
                this.toProfileId = value;
                this.NotifyTrackableChanged(Track.ToProfileId);
            }
        }

        public DateTimeOffset LastChatCheck {
            get {
                return this.lastChatCheck;
            }
            set {
                // Boxed DateTimeOffset equality compares the UTC instant, so a value naming the
                // same moment with another offset is treated as unchanged and its offset is not
                // stored.
                if (object.Equals(this.lastChatCheck, value))
                    return;
                this.lastChatCheck = value;
                this.NotifyTrackableChanged(Track.LastChatCheck);
            }
        }

        [JsonIgnore]
        public bool IsOrganizer {
            get {
                // A null sender id yields false even when ToId is also null; otherwise the ids
                // must match as ordinal strings, e.g. "u1" and "u1" gives true, "u1" and "U1"
                // false.
                if (this.FromId != null)
                    return object.Equals(this.FromId, this.ToId);
                return false;
            }
        }

        [JsonIgnore]
        public bool IsMissingPhoto {
            get {
                // With no recipient profile loaded the photo counts as missing; with a profile,
                // only a picture count of zero means missing.
                if (this.ToProfile != null)
                    return this.ToProfile.CountProfilePictures == 0;
                return true;
            }
        }

        public override string ToString() {
            // Both usernames must be present; From.Username "ann" and To.Username "bob" give
            // "ann@bob", while a missing user or username on either side gives the fixed fallback.
            if ((this.From != null ? this.From.Username : null) == null || (this.To != null ? this.To.Username : null) == null)
                return "Unknown username";
            return string.Format("{0}@{1}", this.From.Username, this.To.Username);
        }
    }
}
