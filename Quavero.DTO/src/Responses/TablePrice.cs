using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.WindowsAzure.MobileServices;

using Newtonsoft.Json;

using Quavero.DTO.Extensions;

namespace Quavero.DTO.Responses
{
    #region Entities

    /// <summary>
    /// regular offer
    /// </summary>
    public class TablePrice : BaseDTO
    {
        /// <summary>
        /// Gets or sets the city id.
        /// </summary>
        /// <value>
        /// The city id.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String cityId;

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>
        /// The city.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private City city;

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        /// <value>
        /// The location id.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String locationId;

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Club location;

        /// <summary>
        /// Gets or sets the price.
        /// </summary>
        /// <value>
        /// The price.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Decimal price;

        /// <summary>
        /// Gets or sets the max people.
        /// </summary>
        /// <value>
        /// The max people.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Int32? maxPeople;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.String title;

        /// <summary>
        /// Gets or sets the day.
        /// </summary>
        /// <value>
        /// The day.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Quavero.Enum.TablePriceDay day;

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Quavero.Enum.TablePriceSource source;

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Quavero.Enum.TablePriceType type;

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.DateTime? date;

        #region Methods

        /// <summary>
        /// Gets or sets the city id.
        /// </summary>
        /// <value>
        /// The city id.
        /// </value>
        public System.String CityId
        {
            get { return this.cityId; }
            set
            {
                var self = this;

                // String != compares by ordinal value. Replacing a value with an equal string
                // raises no event, and null and empty count as different.
                if (this.cityId != value)
                {
                    this.cityId = value;

                    // The lambda names the property in a refactor-safe way. The event fires only
                    // on a real change, which avoids redundant UI refreshes.
                    self.RaisePropertyChanged(x => x.CityId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>
        /// The city.
        /// </value>
        public virtual City City
        {
            get { return this.city; }
            set
            {
                var self = this;

                // object.Equals uses City's own Equals override if it has one. Otherwise it
                // compares references, so assigning an equal but separate instance may still raise
                // events.
                if (!object.Equals(this.city, value))
                {
                    this.city = value;

                    // PriceDescription reads City.Country, so replacing City must also notify
                    // bindings on PriceDescription. If this line is dropped, the shown price keeps
                    // the old currency.
                    self.RaisePropertyChanged(x => x.PriceDescription);
                    self.RaisePropertyChanged(x => x.City);
                }
            }
        }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        /// <value>
        /// The location id.
        /// </value>
        public System.String LocationId
        {
            get { return this.locationId; }
            set
            {
                var self = this;

                if (this.locationId != value)
                {
                    this.locationId = value;

                    self.RaisePropertyChanged(x => x.LocationId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public virtual Club Location
        {
            get { return this.location; }
            set
            {
                var self = this;

                // Location follows the same rule as City: the event fires only when object.Equals
                // reports a change. Unlike City, nothing derived depends on it.
                if (!object.Equals(this.location, value))
                {
                    this.location = value;

                    self.RaisePropertyChanged(x => x.Location);
                }
            }
        }

        /// <summary>
        /// Gets or sets the price.
        /// </summary>
        /// <value>
        /// The price.
        /// </value>
        public System.Decimal Price
        {
            get { return this.price; }
            set
            {
                var self = this;

                // Decimal inequality compares numeric value, not scale. Setting 10.0 over 10.00 is
                // treated as no change and raises no events.
                if (this.price != value)
                {
                    this.price = value;

                    // PriceDescription is derived from Price, so it has to be refreshed along with
                    // it. Both notifications fire only after the field is updated, so any handler
                    // reads the new value.
                    self.RaisePropertyChanged(x => x.PriceDescription);
                    self.RaisePropertyChanged(x => x.Price);
                }
            }
        }

        /// <summary>
        /// Gets or sets the max people.
        /// </summary>
        /// <value>
        /// The max people.
        /// </value>
        public System.Int32? MaxPeople
        {
            get { return this.maxPeople; }
            set
            {
                var self = this;

                // A lifted nullable comparison treats null and a value as different, and two nulls
                // as equal. Clearing an unset MaxPeople therefore stays silent.
                if (this.maxPeople != value)
                {
                    this.maxPeople = value;

                    self.RaisePropertyChanged(x => x.MaxPeople);
                }
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public System.String Title
        {
            get { return this.title; }
            set
            {
                var self = this;

                if (this.title != value)
                {
                    this.title = value;

                    self.RaisePropertyChanged(x => x.Title);
                }
            }
        }

        /// <summary>
        /// Gets or sets the day.
        /// </summary>
        /// <value>
        /// The day.
        /// </value>
        public Quavero.Enum.TablePriceDay Day
        {
            get { return this.day; }
            set
            {
                var self = this;

                if (this.day != value)
                {
                    this.day = value;

                    self.RaisePropertyChanged(x => x.Day);
                }
            }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public Quavero.Enum.TablePriceSource Source
        {
            get { return this.source; }
            set
            {
                var self = this;

                if (this.source != value)
                {
                    this.source = value;

                    self.RaisePropertyChanged(x => x.Source);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Quavero.Enum.TablePriceType Type
        {
            get { return this.type; }
            set
            {
                var self = this;

                if (this.type != value)
                {
                    this.type = value;

                    self.RaisePropertyChanged(x => x.Type);
                }
            }
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public System.DateTime? Date
        {
            get { return this.date; }
            set
            {
                var self = this;

                // This nullable DateTime comparison looks only at Ticks and ignores Kind. A UTC
                // and a local value with the same ticks count as equal, so no event is raised.
                if (this.date != value)
                {
                    this.date = value;

                    self.RaisePropertyChanged(x => x.Date);
                }
            }
        }

        /// <summary>
        /// Gets the price description.
        /// </summary>
        /// <value>
        /// The price description.
        /// </value>
        [JsonIgnore]
        public string PriceDescription
        {
            // PriceDescription is computed on every read and never stored. The JsonIgnore
            // attribute keeps it out of the payload, so it always reflects the current Price and
            // City.
            get
            {
                // Only a city whose Country is loaded gets its own culture and currency symbol.
                // The null-conditional also covers a missing City, so an offer without navigation
                // data still gets a price text and never throws.
                if (City?.Country != null)
                {
                    // The formatting here comes from the ToCurrency extension, which takes the
                    // country's CultureInfo and CurrencySymbol. Those two values decide the digit
                    // grouping and the symbol shown.
                    return Price.ToCurrency(City.Country.CultureInfo, City.Country.CurrencySymbol);
                }
                else
                {
                    // This fallback formats with the current thread culture and no decimals. For
                    // example, 1250.75 becomes "$1,251" under en-US. The rounding means this text
                    // can differ from the exact Price.
                    return Price.ToString("C0");
                }
            }
        }

        #endregion

    }

    #endregion
}
