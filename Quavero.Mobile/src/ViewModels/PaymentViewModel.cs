using CreditCardValidator;
using Quavero.DTO.Responses;
using Quavero.Mobile.EventArguments;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Extensions;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Collects card details, gets a card token, charges the group's table payment and retries
    /// after an extra bank authorisation step. The outcome is exposed through ResultTask when the
    /// page closes.
    /// </summary>
    public class PaymentViewModel: ViewModel
    {
        /// <summary>
        /// Completed in OnClosing with the last payment response. That response is null if no
        /// charge produced one.
        /// </summary>
        public TaskCompletionSource<StripePaymentResponse>  ResultTask
        {
            get => _resultTask;
            protected set
            {
                if (Equals((object)_resultTask, (object)value))
                {
                    return;
                }

                _resultTask = value;
                OnPropertyChanged();
            }
        }

        private readonly IStripeService _stripeService;
        private TaskCompletionSource<StripePaymentResponse> _resultTask;

        private PaymentPageRequest _paymentRequest;
        private StripePaymentResponse _paymentResponse;

        private string _holderName = "";
        public string HolderName { get => _holderName; set { if (string.Equals(_holderName, value)) return; SetProperty(ref _holderName, value); } }

        private string _cardBrand;
        public string CardBrand { get => _cardBrand; set { if (string.Equals(_cardBrand, value)) return; _cardBrand = value; OnPropertyChanged(); } }

        private string _cardNumber;
        public string CardNumber { get => _cardNumber; set { if (string.Equals(_cardNumber, value)) return; _cardNumber = value; OnPropertyChanged(); } }

        private string _expiry;
        public string Expiry { get => _expiry; set { if (string.Equals(_expiry, value)) return; _expiry = value; OnPropertyChanged(); } }

        private string _cvc;
        public string CVC { get => _cvc; set { if (string.Equals(_cvc, value)) return; _cvc = value; OnPropertyChanged(); } }

        private string _postalCode;
        public string PostalCode { get => _postalCode; set { if (string.Equals(_postalCode, value)) return; _postalCode = value; OnPropertyChanged(); } }

        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set { if (_isLoading == value) return; _isLoading = value; OnPropertyChanged(); } }

        /// <summary>
        /// Validates the card number
        /// </summary>
        private bool ValidateCardNumber(string cardNumber)
        {
            var validator = new CreditCardDetector(cardNumber);
            return validator.IsValid();
        }

        private bool ValidateExpiry(string expiry)
        {
            //Expiry Date format: <MM>/<YY> 
            //Purpose: This method is uesd to check Date format 
            //Reference: https://docs.microsoft.com/en-us/dotnet/standard/base-types/regular-expression-language-quick-reference

            //<\d{2}> - to restrict input having two nunmbers in the start
            //<\/>    - to restrict character after first two numbers input
            //<\d{2}\>- to restrict two numbers input after "/" character
            string pattern = @"^\d{2}/\d{2}$";
            if (Regex.IsMatch(expiry,pattern,RegexOptions.IgnoreCase))
            {
                //It consider prefix "20" fixed for the time Year value e.g: "2020"
                int year = Convert.ToInt32(DateTime.Now.Year.ToString().Substring(0, 2));
                string[] arrExpiryValue = expiry.Split('/');
                //first value of array is Month
                int month =Convert.ToInt32(arrExpiryValue[0]);
                // 2nd value of array is YEAR, and it add to prefix 20
                int tmpYear = Convert.ToInt32(arrExpiryValue[1]);   
                //Add prefix of year "20" with user input Year, e.g: 2020
                int year2 = Convert.ToInt32(year.ToString()+tmpYear.ToString());
                //Month should not zero and 13 value
                if (month == 0 || month > 12)
                {return false;}
                //Find the total days of Month, if API get "month = 2, Year = 2020"; value: 28/29;
                int days = DateTime.DaysInMonth(year2, month);
                // Compares against the last day of the expiry month, so "07/27" is checked against
                // 31 July 2027.
                DateTime inputDate = new DateTime(year2, month, days);
                if (inputDate >= DateTime.Now)
                {return true;}
            }
            return false;
        }
        private bool ValidateCVC(string cvc)
        {
            //Check CVC has equal or grater then or 4 digits
            bool e = cvc.Length == 3 || cvc.Length == 4;
            //Convert it to integer to check if contains only number, it is auto invalid
            bool f = int.TryParse(cvc, out var number) && number > 0;
            return e & f;
        }


        public PaymentViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IStripeService stripeService) : base(app, dialogsService, navigationService, insightsService)
        {
            _stripeService = stripeService;
            // Created here, not in Init, so a caller can hold the task before the page is
            // initialised.
            ResultTask = new TaskCompletionSource<StripePaymentResponse>();
        }

        public override void Init(object args)
        {
            base.Init(args);
            // Any other argument type leaves _paymentRequest null. Amount and PaymentItems then
            // return empty values.
            _paymentRequest = args as PaymentPageRequest;
            // Both properties are computed from _paymentRequest, so their change is raised by hand
            // once it is set.
            OnPropertyChanged(nameof(Amount));
            OnPropertyChanged(nameof(PaymentItems));
        }

        /// <summary>
        /// Sum of the item values, formatted with the country's culture and currency symbol.
        /// </summary>
        public string Amount => _paymentRequest == null ? string.Empty
            :_paymentRequest.PaymentItems.Sum(x => x.Value).ToCurrency(_paymentRequest.Country.CultureInfo, _paymentRequest.Country.CurrencySymbol);

        public List<PaymentItem> PaymentItems => _paymentRequest == null ? new List<PaymentItem>() : _paymentRequest.PaymentItems;

        /// <summary>
        /// This command basically create a card token with given inforamtion
        /// which could be used for futher transaction process.
        /// </summary>
        public ICommand PayCommand =>  new RelayCommandAsync(async () =>
        {
            // The checks run in screen order. The first failure shows its alert and stops. The
            // empty check comes before each validator so it never receives null.
            if (string.IsNullOrEmpty(CardNumber) || !ValidateCardNumber(CardNumber))
            {
                await Dialogs.AlertAsync(QuaveroRes.InvalidCardNumber); return;
            }

            if (string.IsNullOrEmpty(Expiry) || !ValidateExpiry(Expiry))
            {
                await Dialogs.AlertAsync(QuaveroRes.InvalidExpiry); return;
            }

            if (string.IsNullOrEmpty(CVC) || !ValidateCVC(CVC))
            {
                await Dialogs.AlertAsync(QuaveroRes.InvalidCvv); return;
            }

            if (string.IsNullOrEmpty(HolderName))
            {
                await Dialogs.AlertAsync(QuaveroRes.InvalidHoldersName); return;
            }

            if (string.IsNullOrEmpty(PostalCode))
            {
                await Dialogs.AlertAsync(QuaveroRes.InvalidPostalCode); return;
            }

            // ValidateExpiry has passed, so the split yields a month part and a year part.
            var expiry = Expiry?.Split("/".ToCharArray());
            var month = expiry[0];
            var year = expiry[1];

            var card = new CreditCard()
            {
                Numbers = CardNumber,
                Year = year,
                Month = month,
                Cvc = CVC,
                HolderName = HolderName?.ToUpper(),
                PostalCode = PostalCode,
                Email = CurrentUser.Profile.Email,
                PhoneNumber = CurrentUser.Profile.PhoneNumber,
            };
            
            IsLoading = true;
            // Called without await. Its result carries either a token or an error message.
            var responce = _stripeService.GetCreditCardToken(card);

            if (responce.IsSuccess)
                await Charge(paymentMethodId: responce.Token);
            else
                await Dialogs.AlertAsync(responce.ErrorMessage);
            // Reset once Charge returns. When authorisation is needed, Charge returns after
            // opening the web view, and the retry sets IsLoading again itself.
            IsLoading = false;
        });

        /// <summary>
        /// The first call passes the card token as paymentMethodId. The retry after authorisation
        /// passes only paymentIntentId. The response is success, an authorisation URL, or a
        /// failure.
        /// </summary>
        public async Task Charge(string paymentMethodId = null, string paymentIntentId = null)
        {
            try
            {
                var client = new HttpClient();
                client.BaseAddress = new Uri(Mobile.App.BackendUrl);

                var request = new Quavero.DTO.Requests.StripePaymentRequest()
                {
                    PaymentMethodId = paymentMethodId,
                    PaymentIntentId = paymentIntentId,
                    
                    UserName = App.CurrentUser.Profile.FullName,
                    UserEmail = App.CurrentUser.Profile.Email,
                    UserPhoneNumber = App.CurrentUser.Profile.PhoneNumber,
                    Os = App.CurrentUser.Profile.Os,

                    Amount = _paymentRequest.PaymentItems.Sum(x => x.Value),
                    Currency = _paymentRequest.Country.IsoCurrencyCode,
                    
                    GroupId = _paymentRequest.GroupId,
                    TransactionId = _paymentRequest.TransactionId,
                    
                    GroupInfo = _paymentRequest.GroupInfo,
                    ReturnUrl = "clubbable://payment"
                };

                // Serialised by hand and typed as JSON explicitly.
                var content = new StringContent(JsonConvert.SerializeObject(request));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var response = await client.PostAsync("/api/ProcessPayment", content);
                var result = response.Content?.ReadAsStringAsync().Result;

                // A null or empty body deserialises to null.
                _paymentResponse = JsonConvert.DeserializeObject<StripePaymentResponse>(result); 

                if (_paymentResponse != null && _paymentResponse.Success)
                {
                    Insights.TrackEvent("TablePaid");

                    // resync Transaction details
                    Navigation.NotifyViewModel<TransactionDetailViewModel>(this, Base.ViewModelNotificationType.ReSync);

                    // resync Transaction list 
                    Navigation.NotifyViewModel<TransactionListViewModel>(this, Base.ViewModelNotificationType.ReSync);

                    await Dialogs.AlertAsync(QuaveroRes.PaymentAccepted);
                    await Navigation.PopAsync();
                }
                else if (!string.IsNullOrEmpty(_paymentResponse.ReturnUrl))
                {
                    // If the user cancels, no further alert is shown and the page stays open.
                    if (await Dialogs.QuestionAsync(QuaveroRes.AuthorizationStepRequired, null, QuaveroRes.Authorize, QuaveroRes.Cancel))
                    {
                        // unsubscribe if already subscribed
                        App.PaymentAuthorization -= App_PaymentAuthentication;

                        // subscribe
                        App.PaymentAuthorization += App_PaymentAuthentication;

                        // The web view opens the bank's page. The retry waits for
                        // App.PaymentAuthorization, which is handled by App_PaymentAuthentication.
                        await Navigation.NavigateToAsync<WebViewModel>(_paymentResponse.ReturnUrl);
                    }
                }
                else
                {
                    Insights.TrackEvent("TablePaymentFailed");
                    if(_paymentResponse?.Message != null)
                        await Dialogs.AlertAsync(_paymentResponse.Message);
                    else
                        await Dialogs.AlertAsync(QuaveroRes.StripeTransactionFailedMessage);
                }
            }
            catch (Exception exc)
            {
                // Any exception, including a missing response, ends with the generic failure
                // message.
                ReportError(exc, null, true);
                await Dialogs.AlertAsync(QuaveroRes.StripeTransactionFailedMessage);
            }
        }

        /// <summary>
        /// Detached first so that a single authorisation redirect triggers only one retry.
        /// </summary>
        private async void App_PaymentAuthentication(object sender, PaymentAuthorizationArgs e)
        {
            App.PaymentAuthorization -= App_PaymentAuthentication;
            
            var queryParams = e.Uri.QueryParameters();
            // The payment intent id comes from the redirect's query string and is sent back to
            // ProcessPayment.
            var paymentIntentId = queryParams["payment_intent"];
            
            // The web view is removed before the retry, so its alerts and the final PopAsync act
            // on this page.
            await Navigation.PopAsync(); // pop web view model
            IsLoading = true;
            await Charge(paymentIntentId: paymentIntentId);
            IsLoading = false;
        }

        public override void OnClosing()
        {
            base.OnClosing();

            App.PaymentAuthorization -= App_PaymentAuthentication;

            // TrySetResult does not throw if the page closes more than once. The result can be
            // null.
            ResultTask.TrySetResult(_paymentResponse);
        }
    }
}
