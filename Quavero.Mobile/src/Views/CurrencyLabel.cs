using System;
using System.Globalization;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Shows Value as an amount in a currency, e.g. "£25" or "-€12.5". The symbol comes from
    /// Country, or from Offer (through its group's city); without either it is "£". A null Value
    /// shows no text.
    /// </summary>
    public class CurrencyLabel : Label
    {
        private const string DefaultCurrencySymbol = "£";

        private string _currencySymbol = DefaultCurrencySymbol;

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(decimal?), typeof(CurrencyLabel), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CurrencyLabel)bindable).RefreshText());

        public static readonly BindableProperty OfferProperty =
            BindableProperty.Create(nameof(Offer), typeof(Offer), typeof(CurrencyLabel), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CurrencyLabel)bindable).SetSymbolFromOffer((Offer)newValue));

        public static readonly BindableProperty CountryProperty =
            BindableProperty.Create(nameof(Country), typeof(Country), typeof(CurrencyLabel), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CurrencyLabel)bindable).SetSymbolFromCountry((Country)newValue));

        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Offer Offer
        {
            get { return (Offer)GetValue(OfferProperty); }
            set { SetValue(OfferProperty, value); }
        }

        public Country Country
        {
            get { return (Country)GetValue(CountryProperty); }
            set { SetValue(CountryProperty, value); }
        }

        private static IContainer Container => (Application.Current as IApp)?.Container;

        private void SetSymbolFromCountry(Country country)
        {
            var currencyService = Container?.Resolve<ICurrencyService>();
            _currencySymbol = currencyService?.GetCurrencySymbol(country) ?? DefaultCurrencySymbol;
            RefreshText();
        }

        /// <summary>
        /// The symbol may need the offer's group and city from the local store, so it arrives
        /// later; a lookup for an offer that was replaced meanwhile is dropped.
        /// </summary>
        private async void SetSymbolFromOffer(Offer offer)
        {
            var container = Container;
            if (offer == null || container == null)
            {
                return;
            }

            try
            {
                var currencySymbol = await container.Resolve<ICurrencyService>().GetCurrencySymbol(offer);
                if (offer == Offer)
                {
                    _currencySymbol = currencySymbol;
                    RefreshText();
                }
            }
            catch (Exception exception)
            {
                container.Resolve<IInsightsService>().ReportException(exception);
            }
        }

        private void RefreshText()
        {
            var value = Value;
            Text = value == null
                ? null
                : (value < 0 ? "-" : string.Empty) + _currencySymbol + Math.Abs(value.Value).ToString("0.##", CultureInfo.CurrentCulture);
        }
    }
}
