using System;
using Newtonsoft.Json;
using Quavero.DTO.Helpers;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Tracked profile data object. Several setters also raise the names of the computed properties
    /// at the end of the class, because those have no setter of their own to raise them.
    /// </summary>
    public class UserProfile : BaseDTO
    {
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _phoneNumber;
        private Gender _gender;
        private DateTime? _dateOfBirth;
        private UserProfileType _profileType;
        private UserType _userType;
        private string _cityId;
        private City _city;
        private int _countProfilePictures;
        private bool _isAppAdmin;
        private bool _isTester;
        private string _isSuspended;
        private bool _isSoftSuspended;
        private bool _isEmailNotificationsEnabled;
        private bool _isPushNotificationsEnabled;
        private bool _isNewGroupNotificationsEnabled;
        private decimal _accountBalance;
        private float? _rating;
        private string _bio;
        private string _homeCity;
        private string _pictureUrl;
        private OS _os;

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal)) return;
                _firstName = value;
                // FullName is built from FirstName, so it is raised here too. The field is already
                // stored, so a handler reading FullName gets the new name.
                NotifyTrackableChanged(Track.FullName);
                NotifyTrackableChanged(Track.FirstName);
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal)) return;
                _lastName = value;
                // FullName depends on this field as well, so it is raised as for FirstName.
                NotifyTrackableChanged(Track.FullName);
                NotifyTrackableChanged(Track.LastName);
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) return;
                _email = value;
                NotifyTrackableChanged(Track.Email);
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal)) return;
                _phoneNumber = value;
                NotifyTrackableChanged(Track.PhoneNumber);
            }
        }

        public Gender Gender
        {
            get { return _gender; }
            set
            {
                if (_gender == value) return;
                _gender = value;
                NotifyTrackableChanged(Track.Gender);
            }
        }

        public DateTime? DateOfBirth
        {
            get { return _dateOfBirth; }
            set
            {
                // Boxed DateTime? comparison compares ticks only. Two dates with the same ticks
                // but a different Kind count as equal and raise nothing.
                if (Equals(_dateOfBirth, value)) return;
                _dateOfBirth = value;
                // Age is computed from DateOfBirth, so it is raised with it.
                NotifyTrackableChanged(Track.Age);
                NotifyTrackableChanged(Track.DateOfBirth);
            }
        }

        public UserProfileType ProfileType
        {
            get { return _profileType; }
            set
            {
                if (_profileType == value) return;
                _profileType = value;
                NotifyTrackableChanged(Track.ProfileType);
            }
        }

        public UserType UserType
        {
            get { return _userType; }
            set
            {
                if (_userType == value) return;
                _userType = value;
                // IsPromoter depends on UserType, and it is raised on every UserType change. That
                // includes Promoter to PromoterAgent, where IsPromoter stays true.
                NotifyTrackableChanged(Track.IsPromoter);
                NotifyTrackableChanged(Track.UserType);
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
                // object.Equals handles null on either side and otherwise uses City's Equals.
                // CityId is neither changed nor raised here; the two are set independently.
                if (Equals(_city, value)) return;
                _city = value;
                NotifyTrackableChanged(Track.City);
            }
        }

        public int CountProfilePictures
        {
            get { return _countProfilePictures; }
            set
            {
                if (_countProfilePictures == value) return;
                _countProfilePictures = value;
                NotifyTrackableChanged(Track.CountProfilePictures);
            }
        }

        public bool IsAppAdmin
        {
            get { return _isAppAdmin; }
            set
            {
                if (_isAppAdmin == value) return;
                _isAppAdmin = value;
                NotifyTrackableChanged(Track.IsAppAdmin);
            }
        }

        public bool IsTester
        {
            get { return _isTester; }
            set
            {
                if (_isTester == value) return;
                _isTester = value;
                NotifyTrackableChanged(Track.IsTester);
            }
        }

        /// <summary>
        /// Holds text, not a flag. Whitespace-only text is stored and compared like any other,
        /// though IsProfileSuspended treats it as not suspended.
        /// </summary>
        public string IsSuspended
        {
            get { return _isSuspended; }
            set
            {
                if (string.Equals(_isSuspended, value, StringComparison.Ordinal)) return;
                _isSuspended = value;
                // IsProfileSuspended is computed from this text and raised on every change of it.
                // That includes a change from one reason to another, where it stays true.
                NotifyTrackableChanged(Track.IsProfileSuspended);
                NotifyTrackableChanged(Track.IsSuspended);
            }
        }

        public bool IsSoftSuspended
        {
            get { return _isSoftSuspended; }
            set
            {
                if (_isSoftSuspended == value) return;
                _isSoftSuspended = value;
                NotifyTrackableChanged(Track.IsSoftSuspended);
            }
        }

        public bool IsEmailNotificationsEnabled
        {
            get { return _isEmailNotificationsEnabled; }
            set
            {
                if (_isEmailNotificationsEnabled == value) return;
                _isEmailNotificationsEnabled = value;
                NotifyTrackableChanged(Track.IsEmailNotificationsEnabled);
            }
        }

        public bool IsPushNotificationsEnabled
        {
            get { return _isPushNotificationsEnabled; }
            set
            {
                if (_isPushNotificationsEnabled == value) return;
                _isPushNotificationsEnabled = value;
                NotifyTrackableChanged(Track.IsPushNotificationsEnabled);
            }
        }

        public bool IsNewGroupNotificationsEnabled
        {
            get { return _isNewGroupNotificationsEnabled; }
            set
            {
                if (_isNewGroupNotificationsEnabled == value) return;
                _isNewGroupNotificationsEnabled = value;
                NotifyTrackableChanged(Track.IsNewGroupNotificationsEnabled);
            }
        }

        public decimal AccountBalance
        {
            get { return _accountBalance; }
            set
            {
                // decimal == ignores scale: 10.0 and 10.00 are equal. Assigning 10.00 over 10.0
                // therefore keeps 10.0 and raises nothing.
                if (_accountBalance == value) return;
                _accountBalance = value;
                NotifyTrackableChanged(Track.AccountBalance);
            }
        }

        public float? Rating
        {
            get { return _rating; }
            set
            {
                // Boxed float? comparison: null equals only null, NaN equals NaN, and 0 equals -0.
                // Repeating any of those raises no change, and -0 assigned over 0 keeps 0.
                if (Equals(_rating, value)) return;
                _rating = value;
                NotifyTrackableChanged(Track.Rating);
            }
        }

        public string Bio
        {
            get { return _bio; }
            set
            {
                if (string.Equals(_bio, value, StringComparison.Ordinal)) return;
                _bio = value;
                NotifyTrackableChanged(Track.Bio);
            }
        }

        public string HomeCity
        {
            get { return _homeCity; }
            set
            {
                if (string.Equals(_homeCity, value, StringComparison.Ordinal)) return;
                _homeCity = value;
                NotifyTrackableChanged(Track.HomeCity);
            }
        }

        public string PictureUrl
        {
            get { return _pictureUrl; }
            set
            {
                if (string.Equals(_pictureUrl, value, StringComparison.Ordinal)) return;
                _pictureUrl = value;
                NotifyTrackableChanged(Track.PictureUrl);
            }
        }

        public OS Os
        {
            get { return _os; }
            set
            {
                if (_os == value) return;
                _os = value;
                NotifyTrackableChanged(Track.Os);
            }
        }

        /// <summary>
        /// First and last name joined by a space; either part may be missing, and with neither
        /// the result is empty.
        /// </summary>
        [JsonIgnore]
        public string FullName => $"{FirstName} {LastName}".Trim();

        /// <summary>
        /// Age today in whole years; null without a usable date of birth.
        /// </summary>
        [JsonIgnore]
        public int? Age => AgeHelper.GetUserAgeOnPartyDate(DateOfBirth, DateTime.Today);

        /// <summary>
        /// IsSuspended holds the suspension reason as text; any non-blank reason means suspended.
        /// </summary>
        [JsonIgnore]
        public bool IsProfileSuspended => !string.IsNullOrWhiteSpace(IsSuspended);

        /// <summary>
        /// Computed, and excluded from JSON. It is true for exactly two user types and raised only
        /// by the UserType setter.
        /// </summary>
        [JsonIgnore]
        public bool IsPromoter => UserType == UserType.Promoter || UserType == UserType.PromoterAgent;
    }
}
