/*
 * Holds an event's data as a change-notifying DTO. Each property keeps a private field, and only
 * when the new value differs does it store it and report the change through Changed, which passes
 * a typed lambda to RaisePropertyChanged. Related entities appear both as objects (Location, City,
 * Admin, ClubListing) and as string ids. The setters keep the object and its id independent, so
 * setting one never updates the other. MainPicture is derived: it falls back to the linked
 * Location's picture, which is why the Location setter also reports MainPicture.
 */
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Res;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Quavero.DTO.Responses
{
	public class Event : BaseDTO
	{
		public Event()
		{
			// Goes through the setter, so a new instance already reports a StartDate change; the
			// start defaults to twelve hours after local now, while EndDate stays
			// default(DateTimeOffset) until assigned.
			StartDate = DateTimeOffset.Now.AddHours(12);
		}

		private bool _isListed;
		public bool IsListed
		{
			get { return _isListed; }
			set
			{
				if (_isListed == value) return;
				_isListed = value;
				Changed(i => i.IsListed);
			}
		}

		private bool _isPrivate;
		public bool IsPrivate
		{
			get { return _isPrivate; }
			set
			{
				if (_isPrivate == value) return;
				_isPrivate = value;
				Changed(i => i.IsPrivate);
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				// Ordinal comparison means a casing-only difference, such as "Gig" to "gig",
				// counts as a change and is reported.
				if (string.Equals(_name, value, StringComparison.Ordinal)) return;
				_name = value;
				Changed(i => i.Name);
			}
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set
			{
				if (string.Equals(_description, value, StringComparison.Ordinal)) return;
				_description = value;
				Changed(i => i.Description);
			}
		}

		private DateTimeOffset _start;
		public DateTimeOffset StartDate
		{
			get { return _start; }
			set
			{
				// DateTimeOffset.Equals compares the instant, so 12:00+00:00 replacing 14:00+02:00
				// is treated as unchanged and the new offset is not stored.
				if (DateTimeOffset.Equals(_start, value)) return;
				_start = value;
				Changed(i => i.StartDate);
			}
		}

		private DateTimeOffset _end;
		public DateTimeOffset EndDate
		{
			get { return _end; }
			set
			{
				if (DateTimeOffset.Equals(_end, value)) return;
				_end = value;
				Changed(i => i.EndDate);
			}
		}

		private IEnumerable<Media> _medias;
		public IEnumerable<Media> Medias
		{
			get { return _medias; }
			set
			{
				// Assigning the same instance is ignored, and adding or removing items in place
				// never passes through this setter, so such edits are not reported.
				if (object.Equals(_medias, value)) return;
				_medias = value;
				Changed(i => i.Medias);
			}
		}

		private Club _location;
		public Club Location
		{
			get { return _location; }
			set
			{
				if (object.Equals(_location, value)) return;
				_location = value;
				// MainPicture's getter reads Location.MainPicture when no own picture is set, so a
				// new Location can change MainPicture's value.
				Changed(i => i.MainPicture);
				Changed(i => i.Location);
			}
		}

		private string _locationId;
		public string LocationId
		{
			get { return _locationId; }
			set
			{
				if (string.Equals(_locationId, value, StringComparison.Ordinal)) return;
				_locationId = value;
				Changed(i => i.LocationId);
			}
		}

		private City _city;
		public City City
		{
			get { return _city; }
			set
			{
				if (object.Equals(_city, value)) return;
				_city = value;
				Changed(i => i.City);
			}
		}

		private string _cityId;
		public string CityId
		{
			get { return _cityId; }
			set
			{
				if (string.Equals(_cityId, value, StringComparison.Ordinal)) return;
				_cityId = value;
				Changed(i => i.CityId);
			}
		}

		private User _admin;
		public User Admin
		{
			get { return _admin; }
			set
			{
				if (object.Equals(_admin, value)) return;
				_admin = value;
				Changed(i => i.Admin);
			}
		}

		private string _adminId;
		public string AdminId
		{
			get { return _adminId; }
			set
			{
				if (string.Equals(_adminId, value, StringComparison.Ordinal)) return;
				_adminId = value;
				Changed(i => i.AdminId);
			}
		}

		private IEnumerable<Offer> _offers;
		public IEnumerable<Offer> Offers
		{
			get { return _offers; }
			set
			{
				if (object.Equals(_offers, value)) return;
				_offers = value;
				Changed(i => i.Offers);
			}
		}

		private IEnumerable<EventInvitation> _invitations;
		public IEnumerable<EventInvitation> Invitations
		{
			get { return _invitations; }
			set
			{
				if (object.Equals(_invitations, value)) return;
				_invitations = value;
				Changed(i => i.Invitations);
			}
		}

		private bool _full;
		public bool Full
		{
			get { return _full; }
			set
			{
				if (_full == value) return;
				_full = value;
				Changed(i => i.Full);
			}
		}

		private IEnumerable<ChatMessage> _messages;
		public IEnumerable<ChatMessage> Messages
		{
			get { return _messages; }
			set
			{
				if (object.Equals(_messages, value)) return;
				_messages = value;
				Changed(i => i.Messages);
			}
		}

		private string _clubListingId;
		public string ClubListingId
		{
			get { return _clubListingId; }
			set
			{
				if (string.Equals(_clubListingId, value, StringComparison.Ordinal)) return;
				_clubListingId = value;
				Changed(i => i.ClubListingId);
			}
		}

		private ClubListing _clubListing;
		public ClubListing ClubListing
		{
			get { return _clubListing; }
			set
			{
				if (object.Equals(_clubListing, value)) return;
				_clubListing = value;
				Changed(i => i.ClubListing);
			}
		}

		private int _countNewMessages;
        /// <summary>
        /// Excluded from Newtonsoft serialization, so this count is not written to JSON, and after
        /// deserializing it stays 0 unless set in code.
        /// </summary>
        [JsonIgnore]
		public int CountNewMessages
		{
			get { return _countNewMessages; }
			set
			{
				if (_countNewMessages == value) return;
				_countNewMessages = value;
				Changed(i => i.CountNewMessages);
			}
		}

		private ICollection<Group> _groups;
		public virtual ICollection<Group> Groups
		{
			get { return _groups; }
			set
			{
				if (object.Equals(_groups, value)) return;
				_groups = value;
				Changed(i => i.Groups);
			}
		}

		private string _mainPicture;
		public string MainPicture
		{
			get
			{
                // An empty own picture counts as unset, so assigning "" makes the getter fall back
                // to the location's picture; with no Location it returns "" rather than null.
                if (!string.IsNullOrEmpty(_mainPicture))
					return _mainPicture;
                return Location == null ? "" : Location.MainPicture;
			}
			set
			{
				// Compares the stored field rather than the getter's fallback, so explicitly
				// assigning the location's picture still stores it and raises a change.
				if (string.Equals(_mainPicture, value, StringComparison.Ordinal)) return;
				_mainPicture = value;
				Changed(i => i.MainPicture);
			}
		}

		/// <summary>
		/// The expression form lets each setter name its property as a checked lambda instead of a
		/// string.
		/// </summary>
		private void Changed<TProperty>(System.Linq.Expressions.Expression<Func<Event, TProperty>> property) => this.RaisePropertyChanged(property);

		public override string ToString()
		{
			// Only a null Name falls back to the placeholder; an empty Name is returned as is.
			return Name ?? "Unknown event";
		}
	}
}
