using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Quavero.Mobile.Pages.Common;
using Quavero.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneCountryCodePickerView : ContentView
    {

        #region SupportedCallingCodes Property

        /// <summary>
        /// OneWayToSource: the view publishes its sorted codes to the bound source, and values from
        /// the source never flow back. Entry n lines up with entry n of
        /// SupportedCallingCodesDisplay.
        /// </summary>
        public static readonly BindableProperty SupportedCallingCodesProperty =
            BindableProperty.Create(nameof(SupportedCallingCodes), typeof(List<string>), typeof(PhoneCountryCodePickerView), null, BindingMode.OneWayToSource,
                                    propertyChanged: OnSupportedCallingCodesPropertyChanged);

        List<string> supportedCallingCodesDisplay = null;

        public List<string> SupportedCallingCodesDisplay
        {
            get => supportedCallingCodesDisplay;
            private set
            {
                if (Equals(supportedCallingCodesDisplay, value))
                {
                    return;
                }
                supportedCallingCodesDisplay = value;
                OnPropertyChanged(nameof(SupportedCallingCodesDisplay));
            }
        }

        public List<string> SupportedCallingCodes
        {
            get => (List<string>)GetValue(SupportedCallingCodesProperty);
            private set
            {
                if (Equals(SupportedCallingCodes, value))
                {
                    return;
                }
                SetValue(SupportedCallingCodesProperty, value);
                OnPropertyChanged(nameof(SupportedCallingCodes));
            }
        }

        static void OnSupportedCallingCodesPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        #endregion

        #region SelectedIndex Property

        /// <summary>
        /// Default -1 means no selection, which leaves the entry text empty. TwoWay lets the source
        /// set the selection too.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(PhoneCountryCodePickerView), -1, BindingMode.TwoWay,
                                    propertyChanged: OnSelectedIndexPropertyChanged);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            private set
            {
                if (SelectedIndex == value)
                {
                    return;
                }
                SetValue(SelectedIndexProperty, value);
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        /// <summary>
        /// Mirrors the index into the entry text. A negative index, an index past the end, or a
        /// null display list clears the text.
        /// </summary>
        static void OnSelectedIndexPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = bindable as PhoneCountryCodePickerView;
            if (item != null && newValue is int)
            {
                int newIndex = (int)newValue;

                if (newIndex >= 0 && item.SupportedCallingCodesDisplay != null && item.SupportedCallingCodesDisplay.Count > newIndex)
                {
                    item.entry.Text = item.SupportedCallingCodesDisplay[newIndex];
                }
                else
                {
                    item.entry.Text = string.Empty;
                }
            }
        }

        #endregion

        public PhoneCountryCodePickerView()
        {
            // Any failure here, including in InitializeComponent, is reported and the view stays
            // partly set up.
            try
            {
                InitializeComponent();
                // Keys are calling codes and values are region texts. When the result is null both
                // lists stay null.
                var phoneSupportedRegions = PhoneNumberUtil.GetPhoneSupportedRegions();

                if (phoneSupportedRegions != null)
                {
                    var supportedCallingCodes = phoneSupportedRegions.Keys.ToList();

                    // Indices are sorted by region rather than the pairs themselves, so both lists
                    // share one order. OrderBy is stable, so equal regions keep key order.
                    var i = Enumerable.Range(0, supportedCallingCodes.Count)
                                      .OrderBy(n => phoneSupportedRegions[supportedCallingCodes[n]])
                                      .ToList();


                    // Display text is region then code in brackets, e.g. region "AB" with code
                    // "44" gives "AB(44)".
                    SupportedCallingCodesDisplay = i.Select(n => phoneSupportedRegions[supportedCallingCodes[n]] +
                                                            "(" + supportedCallingCodes[n] + ")")
                                                    .ToList();

                    SupportedCallingCodes = i.Select(n => supportedCallingCodes[n]).ToList();
                }

                contentButton.Command = new Command(() =>
                {

                    var NavigationService = App.CurrentApp.Container.Resolve<INavigationService>();

                    var popup = new PickCountryCodePopupPage(SupportedCallingCodesDisplay, async (string selectedCountryCode) =>
                    {
                        // A string not found gives -1, which clears the text. Duplicate strings
                        // resolve to the first match.
                        SelectedIndex = SupportedCallingCodesDisplay.IndexOf(selectedCountryCode);
                        await NavigationService.PopPopupAsync();
                    }, async () =>
                    {
                        await NavigationService.PopPopupAsync();
                    });

                    // Not awaited; the command returns before the push completes.
                    NavigationService.PushPopupAsync(popup);
                });


            }
            catch (Exception ex)
            {
                // Code to log Error
                var insightsService = (Application.Current as App).Container.Resolve<IInsightsService>();
                insightsService.ReportException(ex);
            }

        }
    }
}
