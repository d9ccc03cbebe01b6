/*
 * Models friend relations as two change-tracked objects built on BaseDTO. FriendshipRequest links
 * a sender and a receiver, each by an id string and a separately stored User object, and carries a
 * FriendshipStatus. Friendship describes the relation from one user's side, with the other party,
 * a last chat check time, an unread message count and a blocked flag. In both types, every setter
 * returns early when the value equals the stored one; otherwise it stores the value and raises
 * only its own Track key, since no property here is computed. Each ToString falls back to fixed
 * text when a needed username is missing.
 */
using Quavero.DTO;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Pending or resolved friend request between two users. Status carries the request state.
    /// </summary>
    public class FriendshipRequest : BaseDTO
    {
        /// <summary>
        /// Backing fields are hidden from the debugger's variable view and are written only by
        /// their property setters; ids and User objects are not kept in step, so From can be null
        /// while FromUserId is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fromUserId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User from;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string toUserId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User to;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FriendshipStatus status;

        public string FromUserId
        {
            get
            {
                return this.fromUserId;
            }
            set
            {
                // Ordinal comparison, so ids that differ only in case are different values and
                // trigger a notification.
                if (string.Equals(this.fromUserId, value, StringComparison.Ordinal))
                    return;
                this.fromUserId = value;
                this.NotifyTrackableChanged(Track.FromUserId);
            }
        }

        public User From
        {
            get
            {
                return this.from;
            }
            set
            {
                // object.Equals treats the same reference or two nulls as equal and otherwise uses
                // User's own Equals, so an equal but distinct User instance is not stored.
                if (object.Equals(this.from, value))
                    return;
                this.from = value;
                this.NotifyTrackableChanged(Track.From);
            }
        }

        public string ToUserId
        {
            get
            {
                return this.toUserId;
            }
            set
            {
                if (string.Equals(this.toUserId, value, StringComparison.Ordinal))
                    return;
                this.toUserId = value;
                this.NotifyTrackableChanged(Track.ToUserId);
            }
        }

        public User To
        {
            get
            {
                return this.to;
            }
            set
            {
                if (object.Equals(this.to, value))
                    return;
                this.to = value;
                this.NotifyTrackableChanged(Track.To);
            }
        }

        public FriendshipStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                // Enum values are compared with ==; setting the current status again raises
                // nothing, so a listener sees each state change once.
                if (this.status == value)
                    return;
                this.status = value;
                this.NotifyTrackableChanged(Track.Status);
            }
        }

        public override string ToString()
        {
            // Same null guard as in the other types: both usernames must exist before formatting
            // "from@to".
            if (((this.From != null ? this.From.Username : null) == null || (this.To != null ? this.To.Username : null) == null))
                return "Unknown Username";
            // Example: From.Username "u1" and To.Username "u2" give "u1@u2".
            return string.Format("{0}@{1}", this.From.Username, this.To.Username);
        }
    }

    /// <summary>
    /// Friendship seen from UserId's side. Friend is the other party, together with unread count,
    /// chat check time and block flag.
    /// </summary>
    public class Friendship : BaseDTO, IChatChecker, IFriendship, IDTO
    {
        /// <summary>
        /// Fields start at language defaults until a setter runs: null ids and users, a zero unread
        /// count, false for the blocked flag, and default(DateTimeOffset), the minimum value, for
        /// the last chat check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string userId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User user;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string friendUserId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private User friend;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTimeOffset lastChatCheck;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int countNewMessages;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isBlocked;

        /// <summary>
        /// UserId and FriendUserId are independent strings; nothing here checks that they differ,
        /// so a friendship with two equal ids is accepted.
        /// </summary>
        public string UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                if (string.Equals(this.userId, value, StringComparison.Ordinal))
                    return;
                this.userId = value;
                this.NotifyTrackableChanged(Track.UserId);
            }
        }

        public User User
        {
            get
            {
                return this.user;
            }
            set
            {
                if (object.Equals(this.user, value))
                    return;
                this.user = value;
                this.NotifyTrackableChanged(Track.User);
            }
        }

        public string FriendUserId
        {
            get
            {
                return this.friendUserId;
            }
            set
            {
                if (string.Equals(this.friendUserId, value, StringComparison.Ordinal))
                    return;
                this.friendUserId = value;
                this.NotifyTrackableChanged(Track.FriendUserId);
            }
        }

        public User Friend
        {
            get
            {
                return this.friend;
            }
            set
            {
                // Replacing Friend changes what ToString returns, but only the Friend key is
                // raised.
                if (object.Equals(this.friend, value))
                    return;
                this.friend = value;
                this.NotifyTrackableChanged(Track.Friend);
            }
        }

        /// <summary>
        /// LastChatCheck is not nullable, so a friendship that was never checked can be told apart
        /// only by the default value, not by null.
        /// </summary>
        public DateTimeOffset LastChatCheck
        {
            get
            {
                return this.lastChatCheck;
            }
            set
            {
                // DateTimeOffset compares by UTC instant, so a value with a different offset but
                // the same moment is ignored.
                if (object.Equals(this.lastChatCheck, value))
                    return;
                this.lastChatCheck = value;
                this.NotifyTrackableChanged(Track.LastChatCheck);
            }
        }

        public int CountNewMessages
        {
            get
            {
                return this.countNewMessages;
            }
            set
            {
                // No range check is made; negative counts are stored as given.
                if (this.countNewMessages == value)
                    return;
                this.countNewMessages = value;
                this.NotifyTrackableChanged(Track.CountNewMessages);
            }
        }

        public bool IsBlocked
        {
            get
            {
                return this.isBlocked;
            }
            set
            {
                // Only a real change of the flag raises IsBlocked; setting true on a friendship
                // that is already blocked does nothing.
                if (this.isBlocked == value)
                    return;
                this.isBlocked = value;
                this.NotifyTrackableChanged(Track.IsBlocked);
            }
        }

        public override string ToString()
        {
            // Only Friend is shown, because ToString gives the other party's name, not the
            // owner's.
            if ((this.Friend != null ? this.Friend.Username : null) == null)
                return "Unknown UserName";
            // The username is returned as stored, with no trimming, and only null triggers the
            // fallback, so an empty username gives an empty string.
            return this.Friend.Username;
        }
    }
}
