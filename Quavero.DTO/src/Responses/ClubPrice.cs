/*
 * Holds one price entry for a location, made up of a name, an optional decimal price, a currency
 * string, a location id, a people limit and a day string, as a change-tracked object. Each setter
 * stores its value and calls the inherited NotifyTrackableChanged with the matching Track key only
 * when the value differs from the current one. No property depends on another, so every setter
 * raises just its own key, and ToString joins name and price for display.
 */
using Quavero.DTO;
using System;
using System.Diagnostics;

namespace Quavero.DTO.Responses {
    /// <summary>
    /// Price entry for a location. It follows the same rule: notify only when the value really
    /// changes.
    /// </summary>
    public class ClubPrice : BaseDTO {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Decimal? price;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string locationId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int maxPeople;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string day;

        public string Name {
            get {
                return this.name;
            }
            set {
                if (string.Equals(this.name, value, StringComparison.Ordinal))
                    return;
                this.name = value;
                this.NotifyTrackableChanged(Track.Name);
            }
        }

        public Decimal? Price {
            get {
                return this.price;
            }
            set {
                // object.Equals on two nullable decimals treats null and null as equal. Decimal
                // equality ignores scale, so 1.0 and 1.00 are equal and the second set is ignored.
                if (object.Equals(this.price, value))
                    return;
                this.price = value;
                this.NotifyTrackableChanged(Track.Price);
            }
        }

        public string Currency {
            get {
                return this.currency;
            }
            set {
                if (string.Equals(this.currency, value, StringComparison.Ordinal))
                    return;
                this.currency = value;
                this.NotifyTrackableChanged(Track.Currency);
            }
        }

        public string LocationId {
            get {
                return this.locationId;
            }
            set {
                if (string.Equals(this.locationId, value, StringComparison.Ordinal))
                    return;
                this.locationId = value;
                this.NotifyTrackableChanged(Track.LocationId);
            }
        }

        public int MaxPeople {
            get {
                return this.maxPeople;
            }
            set {
                // No range check is made, so zero or a negative limit is stored and reported like
                // any other number.
                if (this.maxPeople == value)
                    return;
                this.maxPeople = value;
                this.NotifyTrackableChanged(Track.MaxPeople);
            }
        }

        /// <summary>
        /// Day is kept as free text: it is compared ordinally and never parsed, so values that
        /// differ only in letter case count as different.
        /// </summary>
        public string Day {
            get {
                return this.day;
            }
            set {
                if (string.Equals(this.day, value, StringComparison.Ordinal))
                    return;
                this.day = value;
                this.NotifyTrackableChanged(Track.Day);
            }
        }

        public override string ToString() {
            if (this.Name == null || !this.Price.HasValue)
                return "Unknown Name or Price";
            return string.Format("{0}@{1}", this.Name, this.Price);
        }
    }
}
