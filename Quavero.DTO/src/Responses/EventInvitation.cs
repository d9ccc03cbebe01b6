/*
 * Holds an event invitation: sender, recipient and event, each kept both as an object and as an id
 * string, plus an optional status. Every setter returns early when the new value equals the
 * current one, and otherwise stores it and calls OnPropertyChanged with the matching Track member.
 * The object and id in each pair are set independently, and nothing here keeps them in step.
 */
using System;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    public class EventInvitation : BaseDTO
    {
        private User _from;
        private string _fromId;
        private User _to;
        private string _toId;
        private Event _event;
        private string _eventId;
        private EventInvitationStatus? _status;

        public User From
        {
            get { return _from; }
            set
            {
                // Static object Equals treats two nulls as equal and otherwise uses the type's own
                // Equals, so assigning an equal value raises no notification.
                if (Equals(_from, value)) return;
                _from = value;
                OnPropertyChanged(Track.From);
            }
        }

        public string FromId
        {
            get { return _fromId; }
            set
            {
                // string.Equals compares ordinally and accepts nulls, so "abc" replacing "ABC"
                // counts as a change.
                if (string.Equals(_fromId, value)) return;
                _fromId = value;
                OnPropertyChanged(Track.FromId);
            }
        }

        public User To
        {
            get { return _to; }
            set
            {
                if (Equals(_to, value)) return;
                _to = value;
                OnPropertyChanged(Track.To);
            }
        }

        public string ToId
        {
            get { return _toId; }
            set
            {
                if (string.Equals(_toId, value)) return;
                _toId = value;
                OnPropertyChanged(Track.ToId);
            }
        }

        public Event Event
        {
            get { return _event; }
            set
            {
                if (Equals(_event, value)) return;
                _event = value;
                OnPropertyChanged(Track.Event);
            }
        }

        public string EventId
        {
            get { return _eventId; }
            set
            {
                if (string.Equals(_eventId, value)) return;
                _eventId = value;
                OnPropertyChanged(Track.EventId);
            }
        }

        public EventInvitationStatus? Status
        {
            get { return _status; }
            // Nullable values compare by value, so null replacing null, or the same status again,
            // skips notification.
            set { if (Equals(_status, value)) return; _status = value; OnPropertyChanged(Track.Status); }
        }

        public override string ToString()
        {
            // If any of the three names is missing, the fallback text is returned instead of a
            // partly built string.
            if (From?.Username == null || To?.Username == null || Event?.Name == null)
                return "Unknown name";
            return $"{From.Username}@{To.Username}@{Event.Name}";
        }
    }
}
