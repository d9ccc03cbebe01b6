using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Base of every synced table row. The system properties keep the service's lower-case JSON
    /// names; the service owns CreatedAt, UpdatedAt, Version and Deleted. An update carries the
    /// Version it was read with, so a stale copy meets a conflict instead of overwriting the server's row.
    /// </summary>
    public abstract class BaseDTO : IDTO, INotifyPropertyChanged
    {
        /// <summary>
        /// Each setter below stores the value before raising the event, so handlers read the new
        /// value. Setting an equal value raises nothing.
        /// </summary>
        private string _id;
        private DateTimeOffset? _createdAt;
        private DateTimeOffset? _updatedAt;
        private string _version;
        private bool _deleted;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                // Ordinal comparison, so ids that differ only in letter case count as a change.
                if (string.Equals(_id, value, StringComparison.Ordinal)) return;
                _id = value;
                OnPropertyChanged(Track.Id);
            }
        }

        [JsonProperty("createdAt")]
        public DateTimeOffset? CreatedAt
        {
            get { return _createdAt; }
            set
            {
                // Equals compares DateTimeOffset instants, so 12:00+00:00 and 13:00+01:00 match.
                // Such a set is skipped and the old offset stays.
                if (Equals(_createdAt, value)) return;
                _createdAt = value;
                OnPropertyChanged(Track.CreatedAt);
            }
        }

        [JsonProperty("updatedAt")]
        public DateTimeOffset? UpdatedAt
        {
            get { return _updatedAt; }
            set
            {
                if (Equals(_updatedAt, value)) return;
                _updatedAt = value;
                OnPropertyChanged(Track.UpdatedAt);
            }
        }

        [JsonProperty("version")]
        public string Version
        {
            get { return _version; }
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal)) return;
                _version = value;
                // Version builds new event args from its name on each change instead of passing a
                // Track value.
                NPC(nameof(Version));
            }
        }

        [JsonProperty("deleted")]
        public bool Deleted
        {
            get { return _deleted; }
            set
            {
                if (_deleted == value) return;
                _deleted = value;
                OnPropertyChanged(Track.Deleted);
            }
        }

        protected internal void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The null-conditional call reads the handler once, and with no subscribers nothing is
            // raised. Handlers run synchronously inside the setter.
            PropertyChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Subclass setters raise their changes through here, the same path the base properties
        /// use.
        /// </summary>
        protected void NotifyTrackableChanged(PropertyChangedEventArgs args)
        {
            OnPropertyChanged(args);
        }

        protected void NPC(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
