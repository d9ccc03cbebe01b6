using System;
using System.Globalization;
using Autofac;
using Xamarin.Forms;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Converters
{
    /// <summary>
    /// One-way converter from a Country to its currency symbol. It falls back to "£" whenever no
    /// symbol can be looked up.
    /// </summary>
    public class CountryCurrencyConverter : IValueConverter
    {
        private ICurrencyService _currencyService;

        /// <summary>
        /// Resolved lazily from the app container on first use. While Application.Current is null,
        /// this returns null and resolution is retried on the next call.
        /// </summary>
        private ICurrencyService CurrencyService
        {
            get
            {
                if (Application.Current != null && _currencyService == null)
                {
                    _currencyService =
                        (Application.Current as App).Container.Resolve<ICurrencyService>();
                }

                return _currencyService;
            }
            set
            {
                _currencyService = value;
            }
        }

        /// <summary>
        /// Parameterless constructor, so the converter can be created from XAML. The service is
        /// then resolved through CurrencyService.
        /// </summary>
        public CountryCurrencyConverter()
        {

        }

        public CountryCurrencyConverter(ICurrencyService currencyService)
        {
            _currencyService = currencyService;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Default kept when there is no service or the value is not a Country, including null.
            string currencySymbol = "£";

            if (CurrencyService != null)
            {
                var country = value as Country;
                if (country != null)
                {
                    currencySymbol = CurrencyService.GetCurrencySymbol(country);
                }
            }

            return currencySymbol;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
