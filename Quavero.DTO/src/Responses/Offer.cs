using System;
using System.Collections.Generic;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// GroupId, PromoterId, ClubId and EventId are each set independently of their objects. Neither
    /// setter updates the other, so a pair can disagree until both are assigned.
    /// </summary>
    public class Offer : BaseDTO
    {
        private OfferTypes _offerType;
        private string _groupId;
        private Group _group;
        private string _promoterId;
        private User _promoter;
        private string _clubId;
        private Club _club;
        private string _eventId;
        private Event _event;
        private decimal _minSpend;
        private bool _isAccepted;
        private bool _isTableBooking;
        private bool _isJoinVIPTableBooking;
        private bool _isPaid;
        private bool _isFreeEntry;
        private bool _isFreeDrinks;
        private bool _isFreeDinner;
        private bool _isFreeTaxi;
        private bool _isGoodyBag;
        private bool _isOther;
        private bool _isThere;
        private bool _isInHouse;
        private string _offerTypeText;
        private IEnumerable<ChatMessage> _messages;

        /// <summary>
        /// OfferTypeText is a separate property, so changing OfferType leaves it as it was.
        /// </summary>
        public OfferTypes OfferType
        {
            get { return _offerType; }
            set
            {
                if (_offerType == value) return;
                _offerType = value;
                NotifyTrackableChanged(Track.OfferType);
            }
        }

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

        public Group Group
        {
            get { return _group; }
            set
            {
                if (Equals(_group, value)) return;
                _group = value;
                NotifyTrackableChanged(Track.Group);
            }
        }

        public string PromoterId
        {
            get { return _promoterId; }
            set
            {
                if (string.Equals(_promoterId, value, StringComparison.Ordinal)) return;
                _promoterId = value;
                NotifyTrackableChanged(Track.PromoterId);
            }
        }

        public User Promoter
        {
            get { return _promoter; }
            set
            {
                if (Equals(_promoter, value)) return;
                _promoter = value;
                NotifyTrackableChanged(Track.Promoter);
            }
        }

        public string ClubId
        {
            get { return _clubId; }
            set
            {
                if (string.Equals(_clubId, value, StringComparison.Ordinal)) return;
                _clubId = value;
                NotifyTrackableChanged(Track.ClubId);
            }
        }

        public Club Club
        {
            get { return _club; }
            set
            {
                // Club defines no Equals, so a fresh copy of the same club still counts as a
                // change.
                if (Equals(_club, value)) return;
                _club = value;
                NotifyTrackableChanged(Track.Club);
            }
        }

        public string EventId
        {
            get { return _eventId; }
            set
            {
                if (string.Equals(_eventId, value, StringComparison.Ordinal)) return;
                _eventId = value;
                NotifyTrackableChanged(Track.EventId);
            }
        }

        public Event Event
        {
            get { return _event; }
            set
            {
                if (Equals(_event, value)) return;
                _event = value;
                NotifyTrackableChanged(Track.Event);
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so 50m and 50.00m match. That set is skipped and the old
        /// scale stays. MinSpend is 0 when unset.
        /// </summary>
        public decimal MinSpend
        {
            get { return _minSpend; }
            set
            {
                if (_minSpend == value) return;
                _minSpend = value;
                NotifyTrackableChanged(Track.MinSpend);
            }
        }

        /// <summary>
        /// IsAccepted, IsPaid and the booking flags are independent, and no setter here changes
        /// another flag.
        /// </summary>
        public bool IsAccepted
        {
            get { return _isAccepted; }
            set
            {
                if (_isAccepted == value) return;
                _isAccepted = value;
                NotifyTrackableChanged(Track.IsAccepted);
            }
        }

        public bool IsTableBooking
        {
            get { return _isTableBooking; }
            set
            {
                if (_isTableBooking == value) return;
                _isTableBooking = value;
                NotifyTrackableChanged(Track.IsTableBooking);
            }
        }

        public bool IsJoinVIPTableBooking
        {
            get { return _isJoinVIPTableBooking; }
            set
            {
                if (_isJoinVIPTableBooking == value) return;
                _isJoinVIPTableBooking = value;
                NotifyTrackableChanged(Track.IsJoinVIPTableBooking);
            }
        }

        public bool IsPaid
        {
            get { return _isPaid; }
            set
            {
                if (_isPaid == value) return;
                _isPaid = value;
                NotifyTrackableChanged(Track.IsPaid);
            }
        }

        /// <summary>
        /// The perk flags from IsFreeEntry to IsOther can be combined, and each notifies only for
        /// itself.
        /// </summary>
        public bool IsFreeEntry
        {
            get { return _isFreeEntry; }
            set
            {
                if (_isFreeEntry == value) return;
                _isFreeEntry = value;
                NotifyTrackableChanged(Track.IsFreeEntry);
            }
        }

        public bool IsFreeDrinks
        {
            get { return _isFreeDrinks; }
            set
            {
                if (_isFreeDrinks == value) return;
                _isFreeDrinks = value;
                NotifyTrackableChanged(Track.IsFreeDrinks);
            }
        }

        public bool IsFreeDinner
        {
            get { return _isFreeDinner; }
            set
            {
                if (_isFreeDinner == value) return;
                _isFreeDinner = value;
                NotifyTrackableChanged(Track.IsFreeDinner);
            }
        }

        public bool IsFreeTaxi
        {
            get { return _isFreeTaxi; }
            set
            {
                if (_isFreeTaxi == value) return;
                _isFreeTaxi = value;
                NotifyTrackableChanged(Track.IsFreeTaxi);
            }
        }

        public bool IsGoodyBag
        {
            get { return _isGoodyBag; }
            set
            {
                if (_isGoodyBag == value) return;
                _isGoodyBag = value;
                NotifyTrackableChanged(Track.IsGoodyBag);
            }
        }

        public bool IsOther
        {
            get { return _isOther; }
            set
            {
                if (_isOther == value) return;
                _isOther = value;
                NotifyTrackableChanged(Track.IsOther);
            }
        }

        public bool IsThere
        {
            get { return _isThere; }
            set
            {
                if (_isThere == value) return;
                _isThere = value;
                NotifyTrackableChanged(Track.IsThere);
            }
        }

        public bool IsInHouse
        {
            get { return _isInHouse; }
            set
            {
                if (_isInHouse == value) return;
                _isInHouse = value;
                NotifyTrackableChanged(Track.IsInHouse);
            }
        }

        public string OfferTypeText
        {
            get { return _offerTypeText; }
            set
            {
                if (string.Equals(_offerTypeText, value, StringComparison.Ordinal)) return;
                _offerTypeText = value;
                NotifyTrackableChanged(Track.OfferTypeText);
            }
        }

        public IEnumerable<ChatMessage> Messages
        {
            get { return _messages; }
            set
            {
                // For lists and arrays this compares by reference. A new list with the same
                // messages still notifies, while adding to the current one raises nothing.
                if (Equals(_messages, value)) return;
                _messages = value;
                NotifyTrackableChanged(Track.Messages);
            }
        }
    }
}
