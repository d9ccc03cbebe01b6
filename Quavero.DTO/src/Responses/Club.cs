using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// CityId and City are set independently, and neither setter updates the other.
    /// </summary>
    public class Club : BaseDTO
    {
        private string _name;
        private string _description;
        private string _menu;
        private string _address;
        private string _gPS;
        private string _cityId;
        private City _city;
        private bool _isActive;
        private bool _isHidden;
        private string _mainPicture;
        private string _mainPictureThumbnail;
        private string _currency;
        private ClubDays _workingDays;
        private string _tagline;
        private int _minimumAge;
        private float? _rating;
        private int? _reviews;
        private ObservableCollection<Media> _medias;
        private IEnumerable<ClubPrice> _prices;
        private IEnumerable<ClubSchedule> _clubSchedules;
        private IEnumerable<TablePrice> _tablePrices;

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                NotifyTrackableChanged(Track.Name);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                NotifyTrackableChanged(Track.Description);
            }
        }

        public string Menu
        {
            get { return _menu; }
            set
            {
                if (string.Equals(_menu, value, StringComparison.Ordinal)) return;
                _menu = value;
                NotifyTrackableChanged(Track.Menu);
            }
        }

        public string Address
        {
            get { return _address; }
            set
            {
                if (string.Equals(_address, value, StringComparison.Ordinal)) return;
                _address = value;
                NotifyTrackableChanged(Track.Address);
            }
        }

        public string GPS
        {
            get { return _gPS; }
            set
            {
                if (string.Equals(_gPS, value, StringComparison.Ordinal)) return;
                _gPS = value;
                NotifyTrackableChanged(Track.GPS);
            }
        }

        public string CityId
        {
            get { return _cityId; }
            set
            {
                if (string.Equals(_cityId, value, StringComparison.Ordinal)) return;
                _cityId = value;
                NotifyTrackableChanged(Track.CityId);
            }
        }

        public City City
        {
            get { return _city; }
            set
            {
                // City defines no Equals, so assigning a fresh copy of the same city still raises
                // a change.
                if (Equals(_city, value)) return;
                _city = value;
                NotifyTrackableChanged(Track.City);
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                NotifyTrackableChanged(Track.IsActive);
            }
        }

        /// <summary>
        /// IsActive and IsHidden are separate flags, and neither setter changes the other.
        /// </summary>
        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                if (_isHidden == value) return;
                _isHidden = value;
                NotifyTrackableChanged(Track.IsHidden);
            }
        }

        public string MainPicture
        {
            get { return _mainPicture; }
            set
            {
                if (string.Equals(_mainPicture, value, StringComparison.Ordinal)) return;
                _mainPicture = value;
                NotifyTrackableChanged(Track.MainPicture);
            }
        }

        /// <summary>
        /// MainPictureThumbnail is kept apart from MainPicture, so changing the picture leaves the
        /// thumbnail as it was.
        /// </summary>
        public string MainPictureThumbnail
        {
            get { return _mainPictureThumbnail; }
            set
            {
                if (string.Equals(_mainPictureThumbnail, value, StringComparison.Ordinal)) return;
                _mainPictureThumbnail = value;
                NotifyTrackableChanged(Track.MainPictureThumbnail);
            }
        }

        public string Currency
        {
            get { return _currency; }
            set
            {
                // Currency is the club's own text and is not taken from its City or Country here.
                if (string.Equals(_currency, value, StringComparison.Ordinal)) return;
                _currency = value;
                NotifyTrackableChanged(Track.Currency);
            }
        }

        public ClubDays WorkingDays
        {
            get { return _workingDays; }
            set
            {
                if (_workingDays == value) return;
                _workingDays = value;
                NotifyTrackableChanged(Track.WorkingDays);
            }
        }

        public string Tagline
        {
            get { return _tagline; }
            set
            {
                if (string.Equals(_tagline, value, StringComparison.Ordinal)) return;
                _tagline = value;
                NotifyTrackableChanged(Track.Tagline);
            }
        }

        /// <summary>
        /// MinimumAge is 0 when unset, so a club with no stated minimum reads as 0.
        /// </summary>
        public int MinimumAge
        {
            get { return _minimumAge; }
            set
            {
                if (_minimumAge == value) return;
                _minimumAge = value;
                NotifyTrackableChanged(Track.MinimumAge);
            }
        }

        public float? Rating
        {
            get { return _rating; }
            set
            {
                // Equals on boxed floats treats NaN as equal to NaN, unlike ==, so a repeated NaN
                // is skipped. Null and 0 differ, and each notifies.
                if (Equals(_rating, value)) return;
                _rating = value;
                NotifyTrackableChanged(Track.Rating);
            }
        }

        public int? Reviews
        {
            get { return _reviews; }
            set
            {
                // Null and 0 are different values, so clearing a count of 0 to null raises a
                // change.
                if (Equals(_reviews, value)) return;
                _reviews = value;
                NotifyTrackableChanged(Track.Reviews);
            }
        }

        public ObservableCollection<Media> Medias
        {
            get { return _medias; }
            set
            {
                // Medias is compared by reference. Add or Remove on the current collection raises
                // its own CollectionChanged, never a Medias change; only a new instance does.
                if (Equals(_medias, value)) return;
                _medias = value;
                NotifyTrackableChanged(Track.Medias);
            }
        }

        public IEnumerable<ClubPrice> Prices
        {
            get { return _prices; }
            set
            {
                // Prices, ClubSchedules and TablePrices use Equals, which for lists and arrays is
                // by reference. Editing one in place raises nothing.
                if (Equals(_prices, value)) return;
                _prices = value;
                NotifyTrackableChanged(Track.Prices);
            }
        }

        public IEnumerable<ClubSchedule> ClubSchedules
        {
            get { return _clubSchedules; }
            set
            {
                if (Equals(_clubSchedules, value)) return;
                _clubSchedules = value;
                NotifyTrackableChanged(Track.ClubSchedules);
            }
        }

        public IEnumerable<TablePrice> TablePrices
        {
            get { return _tablePrices; }
            set
            {
                if (Equals(_tablePrices, value)) return;
                _tablePrices = value;
                NotifyTrackableChanged(Track.TablePrices);
            }
        }
    }
}
