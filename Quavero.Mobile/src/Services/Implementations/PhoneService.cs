using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Res;
using Quavero.DTO.Responses;
using Quavero.Mobile.Helpers;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Opens the platform dialer, SMS and email composers, and works out which number to call for a
    /// group.
    /// </summary>
    public class PhoneService : IPhoneService
    {
        readonly IDialogsService _dialogsService;
        readonly IGroupRepository _groupRepository;
        readonly ICityRepository _cityRepository;
        readonly IQuaveroApiService _quaveroApiService;
        readonly IInsightsService _insightsService;
        readonly IUserProfileRepository _userProfileRepository;

        public PhoneService(IDialogsService dialogsService, IGroupRepository groupRepository, IQuaveroApiService quaveroApiService,
                            IInsightsService insightsService, ICityRepository cityRepository,
                            IUserProfileRepository userProfileRepository)
        {
            _dialogsService = dialogsService;
            _groupRepository = groupRepository;
            _quaveroApiService = quaveroApiService;
            _insightsService = insightsService;
            _cityRepository = cityRepository;
            _userProfileRepository = userProfileRepository;
        }

        /// <summary>
        /// Any failure to open the dialer shows a fixed alert instead of throwing.
        /// </summary>
        public void MakeCall(string mobileNumber)
        {
            try
            {
                Xamarin.Essentials.PhoneDialer.Open(mobileNumber);
            }
            catch (Exception)
            {
                _dialogsService.Alert("CanCall is false");
            }
        }

        public void SendSMS(string mobileNumber, string smsText)
        {
            try
            {
                // Runs the async composer on a thread-pool thread and blocks until it ends, so the
                // method stays synchronous; failures arrive as an AggregateException and are
                // caught below.
                Task.Run(async () =>
                {
                    await Xamarin.Essentials.Sms.ComposeAsync(new Xamarin.Essentials.SmsMessage
                    {
                        Body = smsText,
                        Recipients = new List<string> { mobileNumber }
                    });
                }).Wait();
            }
            catch (Exception)
            {
                _dialogsService.Alert("CanSendSms is false");
            }
        }

        public void SendEmail(string email, string text)
        {
            try
            {
                Task.Run(async () =>
                {
                    await Xamarin.Essentials.Email.ComposeAsync(QuaveroRes.Clubbable, text, email);
                }).Wait();
            }
            catch (Exception)
            {
                _dialogsService.Alert("CanSendEmail is false");
            }
        }

        /// <summary>
        /// In cities that use Twilio, an anonymous number is fetched from the API once per group
        /// and cached. Otherwise the promoter's own number is dialled and the call is logged to the
        /// server. The loading indicator is hidden on every path.
        /// </summary>
        public async Task CallPromoter(Group group)
        {
            try
            {
                // The city may not be loaded with the group; fetch it so ShouldUseTwilio can be
                // read.
                if (group.City == null)
                    group.City = await _cityRepository.Get(group.CityId);
                if (group.City.ShouldUseTwilio)
                {
                    if (string.IsNullOrEmpty(group.AnonymousPhoneNumber))
                    {
                        _dialogsService.ShowLoading(QuaveroRes.Loading);
                        var result = await _quaveroApiService.InvokeApiAsync<string>("PhoneNumber", HttpMethod.Get,
                                                                                   new Dictionary<string, string>
                                                                                   {
                                                                                       {"groupId", group.Id}
                                                                                   });
                        // Caching the number on the group lets later calls skip the API request.
                        group.AnonymousPhoneNumber = result;
                        await _groupRepository.UpsertToCache(group);
                    }
                    MakeCall(group.AnonymousPhoneNumber);
                }
                else
                {
                    var promoter = await _userProfileRepository.Get(group.PromoterId);
                    MakeCall(promoter.PhoneNumber);
                    // The log request is sent after the dialer opens. If it fails, the general
                    // error alert is shown even though the dialer already opened.
                    await _quaveroApiService.InvokeApiAsync("PhoneExchange/CallWithoutTwilioLog", JToken.FromObject(new { groupId = group.Id }), HttpMethod.Post, new Dictionary<string, string>
                    {
                        {"groupId", group.Id}
                    });
                }
                _dialogsService.HideLoading();
            }
            catch (Exception e)
            {
                _dialogsService.HideLoading();
                _insightsService.ReportException(e);
                await _dialogsService.AlertAsync(QuaveroRes.GeneralError);
            }
        }

        public async Task CallGroupAdmin(Group group)
        {
            try
            {
                _dialogsService.ShowLoading("");
                // Use the loaded Admin when present, otherwise fetch the admin profile by id. A
                // missing profile yields null and the "no phone number" alert.
                var phoneNumber = group.Admin == null
                ? (await _userProfileRepository.Get(group.AdminId))?.PhoneNumber
                : group.Admin.Profile.PhoneNumber;
                _dialogsService.HideLoading();
                if (string.IsNullOrEmpty(phoneNumber))
                {
                    _dialogsService.Alert(QuaveroRes.GroupAdminHasNoPhoneNumber);
                    return;
                }
                MakeCall(phoneNumber);
            }
            catch (Exception e)
            {
                _dialogsService.HideLoading();
                _insightsService.ReportException(e);
                await _dialogsService.AlertAsync(QuaveroRes.GeneralError);
            }
        }
    }
}
