using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// CountryId and Country are set independently. Neither setter updates the other, so the caller
    /// keeps them in step.
    /// </summary>
    public class City : BaseDTO
    {
        private string _name;
        private string _countryId;
        private Country _country;
        private bool _isActive;
        private int _timeZone;
        private decimal _costBoy;
        private decimal _costGirl;
        private decimal _costModel;
        private decimal _tableFee;
        private bool _shouldUseTwilio;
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

        public string CountryId
        {
            get { return _countryId; }
            set
            {
                if (string.Equals(_countryId, value, StringComparison.Ordinal)) return;
                _countryId = value;
                NotifyTrackableChanged(Track.CountryId);
            }
        }

        public Country Country
        {
            get { return _country; }
            set
            {
                // Country and BaseDTO define no Equals, so only a different instance counts as a
                // change, even when its data is identical.
                if (Equals(_country, value)) return;
                _country = value;
                NotifyTrackableChanged(Track.Country);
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
        /// TimeZone is whole hours from UTC. With TimeZone 3 at 22:00 UTC, CurrentDateTime is 01:00
        /// the next day. That result keeps DateTimeKind.Utc although it holds the city's local
        /// time.
        /// </summary>
        public int TimeZone
        {
            get { return _timeZone; }
            set
            {
                if (_timeZone == value) return;
                _timeZone = value;
                // CurrentDateTime is derived from TimeZone, so bindings re-read it here. It raises
                // no event as the clock moves.
                NotifyTrackableChanged(Track.CurrentDateTime);
                NotifyTrackableChanged(Track.TimeZone);
            }
        }

        public decimal CostBoy
        {
            get { return _costBoy; }
            set
            {
                // Decimal equality ignores scale, so 10m and 10.00m are equal. That set is skipped
                // and the stored scale stays; the same holds for the other costs.
                if (_costBoy == value) return;
                _costBoy = value;
                NotifyTrackableChanged(Track.CostBoy);
            }
        }

        public decimal CostGirl
        {
            get { return _costGirl; }
            set
            {
                if (_costGirl == value) return;
                _costGirl = value;
                NotifyTrackableChanged(Track.CostGirl);
            }
        }

        public decimal CostModel
        {
            get { return _costModel; }
            set
            {
                if (_costModel == value) return;
                _costModel = value;
                NotifyTrackableChanged(Track.CostModel);
            }
        }

        public decimal TableFee
        {
            get { return _tableFee; }
            set
            {
                if (_tableFee == value) return;
                _tableFee = value;
                NotifyTrackableChanged(Track.TableFee);
            }
        }

        public bool ShouldUseTwilio
        {
            get { return _shouldUseTwilio; }
            set
            {
                if (_shouldUseTwilio == value) return;
                _shouldUseTwilio = value;
                NotifyTrackableChanged(Track.ShouldUseTwilio);
            }
        }

        public IEnumerable<TablePrice> TablePrices
        {
            get { return _tablePrices; }
            set
            {
                // For lists and arrays Equals is by reference. A new instance with the same items
                // still notifies, while editing the current one in place raises nothing.
                if (Equals(_tablePrices, value)) return;
                _tablePrices = value;
                NotifyTrackableChanged(Track.TablePrices);
            }
        }

        /// <summary>
        /// The current wall-clock time in the city, from UTC and the city's whole-hour TimeZone.
        /// </summary>
        [JsonIgnore]
        public DateTime CurrentDateTime => DateTime.UtcNow.AddHours(TimeZone);
    }
}
