using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
    public class Country : BaseDTO
    {
        private string _name;
        private string _isoCountryCode;
        private string _isoCurrencyCode;
        private string _currencySymbol;
        private string _telephoneCode;
        private int _phoneDigits;
        private bool _isActive;

        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                // NameWithPhoneCode is built from Name, so its change is raised here too.
                // TelephoneCode does the same.
                NotifyTrackableChanged(Track.NameWithPhoneCode);
                NotifyTrackableChanged(Track.Name);
            }
        }

        /// <summary>
        /// The culture lookup scans every specific culture on each read and matches
        /// case-insensitively. A region shared by several languages, such as "CH", gives whichever
        /// culture is listed first.
        /// </summary>
        public string IsoCountryCode
        {
            get { return _isoCountryCode; }
            set
            {
                if (string.Equals(_isoCountryCode, value, StringComparison.Ordinal)) return;
                _isoCountryCode = value;
                // CultureInfo is looked up from this code, so bindings on it re-read it after this
                // change.
                NotifyTrackableChanged(Track.CultureInfo);
                NotifyTrackableChanged(Track.IsoCountryCode);
            }
        }

        public string IsoCurrencyCode
        {
            get { return _isoCurrencyCode; }
            set
            {
                if (string.Equals(_isoCurrencyCode, value, StringComparison.Ordinal)) return;
                _isoCurrencyCode = value;
                NotifyTrackableChanged(Track.IsoCurrencyCode);
            }
        }

        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                if (string.Equals(_currencySymbol, value, StringComparison.Ordinal)) return;
                _currencySymbol = value;
                NotifyTrackableChanged(Track.CurrencySymbol);
            }
        }

        public string TelephoneCode
        {
            get { return _telephoneCode; }
            set
            {
                // The code is stored as given. NameWithPhoneCode strips any leading "+" marks, and
                // a null code shows as "France (+)".
                if (string.Equals(_telephoneCode, value, StringComparison.Ordinal)) return;
                _telephoneCode = value;
                NotifyTrackableChanged(Track.NameWithPhoneCode);
                NotifyTrackableChanged(Track.TelephoneCode);
            }
        }

        public int PhoneDigits
        {
            get { return _phoneDigits; }
            set
            {
                if (_phoneDigits == value) return;
                _phoneDigits = value;
                NotifyTrackableChanged(Track.PhoneDigits);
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
        /// A culture of the country's region (IsoCountryCode), giving its number and currency
        /// layout; null without a code or when no culture has that region.
        /// </summary>
        [JsonIgnore]
        public CultureInfo CultureInfo => IsoCountryCode == null ? null : CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .FirstOrDefault(c => c.Name.EndsWith("-" + IsoCountryCode, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The name with the dialing code, e.g. "United Kingdom (+44)"; the code may be stored with
        /// or without its "+".
        /// </summary>
        [JsonIgnore]
        public string NameWithPhoneCode => $"{Name} (+{TelephoneCode?.TrimStart('+')})";
    }
}
