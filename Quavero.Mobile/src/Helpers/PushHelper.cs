using Autofac;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.PushHandlers;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Quavero.Mobile.Helpers
{
    public class PushHelper
    {
        #region properties

        /// <summary>
        /// Services below are resolved from App.Container on first use and kept in static fields
        /// for the life of the process.
        /// </summary>
        private static Quavero.Mobile.Services.IInsightsService _insights;
        private static Quavero.Mobile.Services.IInsightsService Insights
        {
            get
            {
                return _insights ?? (_insights = App.Container.Resolve<IInsightsService>());
            }
        }

        private static IUserProfileRepository userProfileRepository;
        private static IUserProfileRepository UserProfileRepository
        {
            get
            {
                return userProfileRepository ?? (userProfileRepository = App.Container.Resolve<IUserProfileRepository>());
            }
        }

        private static Quavero.Mobile.Services.IDialogsService dialogsService;
        private static Quavero.Mobile.Services.IDialogsService DialogsService
        {
            get
            {
                return dialogsService ?? (dialogsService = App.Container.Resolve<IDialogsService>());
            }
        }

        private static IPushService pushService;
        private static IPushService PushService
        {
            get
            {
                return pushService ?? (pushService = App.Container.Resolve<IPushService>());
            }
        }

        private static IGlobalSettingRepository globalSettingRepository;
        static IGlobalSettingRepository GlobalSettingRepository
        {
            get
            {
                return globalSettingRepository ?? (globalSettingRepository = App.Container.Resolve<IGlobalSettingRepository>());
            }
        }

        /// <summary>
        /// Null when the running Application does not implement IApp. Most members here dereference
        /// it without a check.
        /// </summary>
        static IApp App
        {
            get { return Application.Current as IApp; }
        }

        #endregion

        #region public methods

        public static Task<bool> CheckPushNotificationSettingAsync()
        {
            return PushService.CheckPushNotificationSettingAsync();
        }

        /// <summary>
        /// Never throws. Failures are only reported to Insights.
        /// </summary>
        public static async Task RegisterUserForPushAsync()
        {
            try
            {
                await RegisterUserForPush();
            }
            catch (Exception e)
            {
                Insights?.ReportException(e);
            }
        }

        private static async Task RegisterUserForPush()
        {
            try
            {
                // Registration needs a connection, an installation id and a signed-in user.
                // Without any of them it does nothing.
                if (App.IsOffline || string.IsNullOrWhiteSpace(App.PushInstallationId) || App.CurrentUser == null)
                {
                    return;
                }

                var client = App.Container.Resolve<IMobileServiceClient>();
                // The installation id is sent both in the JSON body and as a query parameter.
                await client.InvokeApiAsync("Push/Register",
                   JToken.FromObject(new { installationId = App.PushInstallationId }),
                   System.Net.Http.HttpMethod.Post,
                       new Dictionary<string, string> { { "installationId", App.PushInstallationId } }
                  );
            }
            catch (Exception ex)
            {
                Insights.ReportException(ex);
            }
        }

        /// <summary>
        /// Without an installation id there is nothing to unregister. A failed call is reported,
        /// not rethrown.
        /// </summary>
        public static async Task UnRegister()
        {
            if (string.IsNullOrWhiteSpace(App.PushInstallationId))
            {
                return;
            }

            var client = App.Container.Resolve<IMobileServiceClient>();
            try
            {
                await client.InvokeApiAsync("Push/UnRegister",
                                            JToken.FromObject(new { installationId = App.PushInstallationId }),
                                            System.Net.Http.HttpMethod.Post,
                                            new Dictionary<string, string> { { "pushInstallationId", App.PushInstallationId } });
            }
            catch (Exception ex)
            {
                Insights?.ReportException(ex);
            }
        }

        /// <summary>
        /// True when a toast should be shown. A handler can veto it. Otherwise only chat messages
        /// for the room already open are suppressed.
        /// </summary>
        public static async Task<bool> ShouldCreateLocalNotification(PushNotification notification)
        {
            var handler = await GetPushNotificationHandler(notification.Type);
            if (handler != null)
            {
                if (!handler.ShouldCreateLocalNotification(notification))
                {
                    return false;
                }
            }

            var isTheSameChat = false;
            var currentChatModel = App.Container.Resolve<INavigationService>().CurrentViewModel as ChatViewModel;
            if (currentChatModel != null && !string.IsNullOrEmpty(notification.AdditionalData))
            {
                if (notification.Type == PushNotificationType.ChatMessageReceived
                    || notification.Type == PushNotificationType.ChatSmsMessageReceived
                    || notification.Type == PushNotificationType.ChatPoolPartyMessageReceived)
                {
                    // An unreadable payload is reported, and the toast still shows.
                    try
                    {
                        var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(notification.AdditionalData);
                        isTheSameChat = currentChatModel.ChatRoomId == chatMessage.ChatRoomId;
                    }
                    catch (Exception ex)
                    {
                        Insights?.ReportException(ex, new Dictionary<string, string>
                                                      {
                                                          { "Payload", notification.AdditionalData }
                                                      });
                    }
                }
            }

            return !isTheSameChat;
        }

        /// <summary>
        /// Toasts last 5 seconds. Subscription and free-trial notices get no tap action, so tapping
        /// them opens nothing.
        /// </summary>
        public static void CreateLocalNotification(PushNotification notification)
        {
            var toastService = App.Container.Resolve<IToastService>();

            var duration = 5;

            if (notification.Type == PushNotificationType.SubscriptionPaymentFailed
               || notification.Type == PushNotificationType.SubscriptionExpiringSoon
               || notification.Type == PushNotificationType.FreeTrialExpiringSoon)
            {
                toastService.ShowToast(notification.Message, duration: duration);
                return;
            }

            toastService.ShowToast(notification.Message, duration: duration, tapAction: async () => await NavigateToDetails(notification));
        }

        public static async Task HandlePushNotification(PushNotification notification)
        {
            var handler = await GetPushNotificationHandler(notification.Type);
            handler?.Handle(notification);
        }

        public static async Task NavigateToDetails(PushNotification notification)
        {
            try
            {
                var handler = await GetPushNotificationHandler(notification.Type);
                if (handler != null)
                {
                    await handler.NavigateToDetails(notification);
                }
            }
            catch (Exception ex)
            {
                Insights?.ReportException(ex);
            }
        }

        /// <summary>
        /// Waits, polling every 250 ms with no limit, until the client is logged in, so every
        /// caller stalls while signed out. Then the first registered handler whose CanHandle
        /// matches is used. The result is null if none matches.
        /// </summary>
        private static async Task<IPushNotificationHandler> GetPushNotificationHandler(PushNotificationType notificationType)
        {
            var mobileClient = App.Container.Resolve<IQuaveroMobileServiceClient>();
            while (!mobileClient.IsLoggedIn)
            {
                await Task.Delay(250);
            }

            var handler = App.Container
                .Resolve<IEnumerable<IPushNotificationHandler>>()
                .FirstOrDefault(pushHandler => pushHandler.CanHandle(notificationType));

            return handler;
        }

        /// <summary>
        /// Returns null when the call fails. A null toUser sends a null userId.
        /// </summary>
        public static async Task<PushNotification> SendTestPushNotification(PushNotification pushNotification, User toUser = null)
        {
            var client = App.Container.Resolve<IMobileServiceClient>();
            PushNotification result;
            try
            {
                result = await client.InvokeApiAsync<PushNotification, PushNotification>("Push/SendTestPush", pushNotification, System.Net.Http.HttpMethod.Post,
                                   new Dictionary<string, string> { { "userId", toUser?.Id } });
            }
            catch (Exception ex)
            {
                result = null;
                Insights.ReportException(ex);
            }
            return result;
        }

        /// <summary>
        /// A null argument leaves that flag unchanged. Without a loaded profile nothing is changed
        /// or saved.
        /// </summary>
        public static async Task UpdateNotificationsSettings(bool? isPushNotificationsEnabled, bool? isEmailNotificationsEnabled)
        {
            if (App?.CurrentUser?.Profile != null)
            {
                if (isPushNotificationsEnabled.HasValue)
                {
                    App.CurrentUser.Profile.IsPushNotificationsEnabled = isPushNotificationsEnabled.Value;
                }
                if (isEmailNotificationsEnabled.HasValue)
                {
                    App.CurrentUser.Profile.IsEmailNotificationsEnabled = isEmailNotificationsEnabled.Value;
                }
                await UserProfileRepository.UpdateAsync(App.CurrentUser.Profile);
            }
        }

        /// <summary>
        /// True only when both the profile flag and the device setting are on. Every other path
        /// returns suppressEnforcePn. That is true only on iOS when the global iOSForcePnEnabled
        /// setting is off, so Android callers get false.
        /// </summary>
        public static async Task<bool> EnforcePnEnabledAsync(string message)
        {
            var isPnSettingOn = await CheckPushNotificationSettingAsync();
            var suppressEnforcePn = Device.RuntimePlatform == Device.iOS && !await GlobalSettingRepository.iOSForcePnEnabled();
            if (App.CurrentUser.Profile.IsPushNotificationsEnabled && isPnSettingOn)
            {
                return true;
            }
            else if (isPnSettingOn && !App.CurrentUser.Profile.IsPushNotificationsEnabled)
            {
                var isConfirmed = await App.Container.Resolve<IDialogsService>().QuestionAsync(message);
                if (isConfirmed)
                {
                    // Not awaited, so the method returns before the profile update is saved.
                    Task.Run(async () => await UpdateNotificationsSettings(isPushNotificationsEnabled: true, isEmailNotificationsEnabled: null));
                }
                return suppressEnforcePn;
            }
            else if (!isPnSettingOn)
            {
                // Once the one-time prompt was accepted or the device registered, the user is sent
                // to the device settings instead of being asked again.
                if (IsPushConfirmationShown())
                {
                    var isConfirmed = await App.Container.Resolve<IDialogsService>().QuestionAsync(QuaveroRes.PNEnabledRequired);
                    if (isConfirmed)
                    {
                        App.Container.Resolve<IDeviceInfoService>().OpenSettingsPage();
                        Task.Run(async () => await UpdateNotificationsSettings(isPushNotificationsEnabled: true, isEmailNotificationsEnabled: null));
                    }
                    return suppressEnforcePn;
                }
                else
                {
                    await RequestToEnablePushNotifications();
                    return suppressEnforcePn;
                }
            }

            return false;
        }

        /// <summary>
        /// False until a registration or an accepted prompt stores the flag.
        /// </summary>
        public static bool IsPushConfirmationShown()
        {
            return App.GetSetting(AppSettings.IsPushConfirmationShown, false);
        }

        /// <summary>
        /// Stores the flag before registering, so the custom prompt is not shown afterwards.
        /// Returns the result of PushService.Register. Returns false when onlyIfSettingsIsOn is set
        /// and the device setting is off.
        /// </summary>
        public static async Task<bool> RegisterDeviceForPush(bool onlyIfSettingsIsOn = false)
        {
            if (onlyIfSettingsIsOn == false || await CheckPushNotificationSettingAsync())
            {
                App.SetSetting(AppSettings.IsPushConfirmationShown, true);
                return PushService.Register();
            }
            return false;
        }

        /// <summary>
        /// The prompt repeats until accepted, because a decline leaves the flag unset. A decline
        /// turns push off and email on. Accepting registers the device and turns both on.
        /// </summary>
        private static async Task<bool> RequestToEnablePushNotifications(string message = null)
        {
            if (IsPushConfirmationShown())
            {
                return false;
            }

            var isConfirmed = await DialogsService.QuestionAsync(message ?? QuaveroRes.RequestNotificationPopup);
            if (isConfirmed)
            {
                App.SetSetting(AppSettings.IsPushConfirmationShown, true);
            }

            if (!isConfirmed)
            {
                Insights?.TrackEvent("No PN");
                await UpdateNotificationsSettings(isPushNotificationsEnabled: false, isEmailNotificationsEnabled: true);
                return false;
            }
            else
            {
                PushService.Register();
                await UpdateNotificationsSettings(isPushNotificationsEnabled: true, isEmailNotificationsEnabled: true);
                return true;
            }
        }

        /// <summary>
        /// On iOS, returns true without asking when no one is signed in, when the prompt was
        /// already accepted, or when the device setting is on.
        /// </summary>
        public static async Task<bool> RecommendEnablePushNotifications()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (App.CurrentUser != null
                    && !IsPushConfirmationShown()
                    && !await CheckPushNotificationSettingAsync())
                {
                    // we ask for Push only when user signs and PN settings are switched OFF
                    return await RequestToEnablePushNotifications(QuaveroRes.EnablePushNotificationsMessage);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // no need to ask custom dialog for android
                PushService.Register();
                return true;
            }
        }
        #endregion
    }
}
