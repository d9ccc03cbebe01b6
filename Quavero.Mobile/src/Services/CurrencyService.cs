using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Resolves currency and culture along Offer → Group → City → Country. Missing links are loaded
    /// from the repositories and stored on the objects passed in, so later calls on the same
    /// objects skip the lookup. Failures are reported and answered with UK defaults.
    /// </summary>
    public class CurrencyService : ICurrencyService
    {
        private ICityRepository _cityRepository;
        private ICountryRepository _countryRepository;
        private IGroupRepository _groupRepository;
        private IInsightsService _insightsService;

        /// <summary>
        /// These UK defaults are returned when a lookup throws. The ISO code is lower-case to match
        /// the lowered RegionInfo codes below.
        /// </summary>
        private readonly string defaultCurrencySymbol = "£";
        private readonly string defaultISOCurrencySymbol = "gbp";
        private readonly CultureInfo defaultCultureInfo = new CultureInfo("en-GB");

        public CurrencyService(ICityRepository cityRepository, ICountryRepository countryRepository
            , IGroupRepository groupRepository, IInsightsService insightsService)
        {
            _cityRepository = cityRepository;
            _countryRepository = countryRepository;
            _groupRepository = groupRepository;
            _insightsService = insightsService;
        }

        #region Iso Currency Symbol
        public async Task<string> GetCurrencySymbol(Group group)
        {
            try
            {
                if (group == null)
                {
                    // A null group is reported as critical and yields an empty string, not the
                    // pound sign. Only exceptions fall back to the default.
                    _insightsService.ReportException(new ArgumentNullException("group"), Severity.Critical);
                    return string.Empty;
                }

                if (group.City == null)
                {
                    var city = await _cityRepository.Get(group.CityId);
                    // This is stored on the group so that later symbol, ISO-code and culture calls
                    // reuse it.
                    group.City = city;
                }

                return await this.GetCurrencySymbol(group.City);
            }
            catch(Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Group", JsonConvert.SerializeObject(group) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultCurrencySymbol;
            }
        }

        public async Task<string> GetCurrencySymbol(City city)
        {
            try
            {
                if (city == null)
                {
                    // A null city yields an empty string and is not reported.
                    return string.Empty;
                }

                if (city.Country == null)
                {
                    var country = await _countryRepository.Get(city.CountryId);
                    city.Country = country;
                }

                return this.GetCurrencySymbol(city.Country);
            }
            catch(Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "City", JsonConvert.SerializeObject(city) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultCurrencySymbol;
            }
        }

        public async Task<string> GetCurrencySymbol(Offer offer)
        {
            // This is not wrapped in a try. A null offer, or a failing group lookup, reaches the
            // caller.
            if (offer.Group == null)
            {
                var group = await _groupRepository.Get(offer.GroupId);
                offer.Group = group;
                return await this.GetCurrencySymbol(group);
            }

            return await this.GetCurrencySymbol(offer.Group);
        }

        /// <summary>
        /// The order is the stored symbol first, then the symbol derived from the ISO country code
        /// (e.g. "FR" gives "€"). A null country gives "£" silently. An unrecognised country code
        /// is reported and also gives "£".
        /// </summary>
        public string GetCurrencySymbol(Country country)
        {
            if (country != null && !string.IsNullOrEmpty(country.CurrencySymbol))
            {
                return country.CurrencySymbol;
            }

            var defaultReturnValue = defaultCurrencySymbol;

            try
            {
                if (country != null)
                {
                    return new RegionInfo(country.IsoCountryCode).CurrencySymbol;
                }
            }
            catch (Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Country", JsonConvert.SerializeObject(country) }
                };

                _insightsService.ReportException(e, parameters , Severity.Warning);
            }

            return defaultReturnValue; //£
        }
        #endregion

        #region Iso Currency Code
        /// <summary>
        /// Unlike the Group overload of GetCurrencySymbol, a null group is not checked. It throws,
        /// is reported and yields "gbp".
        /// </summary>
        public async Task<string> GetISOCurrencySymbol(Group group)
        {
            try
            {
                if (group.City == null)
                {
                    var city = await _cityRepository.Get(group.CityId);
                    group.City = city;
                }

                return await this.GetISOCurrencySymbol(group.City);
            }
            catch (Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Group", JsonConvert.SerializeObject(group) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultISOCurrencySymbol;
            }
        }

        public async Task<string> GetISOCurrencySymbol(City city)
        {
            try
            {
                if (city.Country == null)
                {
                    var country = await _countryRepository.Get(city.CountryId);
                    city.Country = country;
                }

                return this.GetISOCurrencySymbol(city.Country);
            }
            catch (Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "City", JsonConvert.SerializeObject(city) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultISOCurrencySymbol;
            }
        }

        public async Task<string> GetISOCurrencySymbol(Offer offer)
        {
            if (offer.Group == null)
            {
                var group = await _groupRepository.Get(offer.GroupId);
                // The loaded group is passed on but not stored on the offer.
                return await this.GetISOCurrencySymbol(group);
            }

            return await this.GetISOCurrencySymbol(offer.Group);
        }

        public string GetISOCurrencySymbol(Country country)
        {
            // A null country throws here, outside the try. When called from the City overload,
            // that overload's catch turns it into "gbp".
            if (!string.IsNullOrEmpty(country.IsoCurrencyCode))
            {
                return country.IsoCurrencyCode;
            }

            var defaultReturnValue = defaultISOCurrencySymbol;
            try
            {
                // The RegionInfo code is upper-case, so it is lowered to match the default's form,
                // e.g. "US" gives "USD" and then "usd".
                return new RegionInfo(country.IsoCountryCode).ISOCurrencySymbol.ToLower();
            }
            catch (Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Country", JsonConvert.SerializeObject(country) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
            }

            return defaultReturnValue; // GBP
        }
        #endregion

        #region Culture Info
        public async Task<CultureInfo> GetCultureInfo(Offer offer)
        {
            if (offer.Group == null)
            {
                var group = await _groupRepository.Get(offer.GroupId);
                return await this.GetCultureInfo(group);
            }

            return await this.GetCultureInfo(offer.Group);
        }

        public async Task<CultureInfo> GetCultureInfo(Group group)
        {
            try
            {
                if (group.City == null)
                {
                    var city = await _cityRepository.Get(group.CityId);
                    group.City = city;
                }

                return await this.GetCultureInfo(group.City);
            }
            catch(Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Group", JsonConvert.SerializeObject(group) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultCultureInfo;
            } 
        }

        public async Task<CultureInfo> GetCultureInfo(City city)
        {
            try
            {
                if (city.Country == null)
                {
                    var country = await _countryRepository.Get(city.CountryId);
                    city.Country = country;
                }

                return this.GetCultureInfo(city.Country);
            }
            catch(Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "City", JsonConvert.SerializeObject(city) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultCultureInfo;
            }
            
        }

        public CultureInfo GetCultureInfo(Country country)
        {
            try
            {
                // A null country throws here and falls back to en-GB with a report.
                return country.CultureInfo;
            }
            catch (Exception e)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "Country", JsonConvert.SerializeObject(country) }
                };

                _insightsService.ReportException(e, parameters, Severity.Warning);
                return defaultCultureInfo;
            }
        }
        #endregion
    }
}
