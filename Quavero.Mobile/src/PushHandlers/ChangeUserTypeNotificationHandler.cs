using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Mobile.ViewModels;
using Xamarin.Forms;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Applies a server-side change of user type to the stored user. On tap, it also switches the
    /// app to the matching mode.
    /// </summary>
    public class ChangeUserTypeNotificationHandler : BasePushNotificationHandler
    {
        IUserProfileRepository _userProfileRepository;
        IApp _app;

        public ChangeUserTypeNotificationHandler(
        IApp app,
        INavigationService navigationService,
        IInsightsService insightsService,
        IPushNotificationRepository pushNotificationRepository,
        IUserProfileRepository userProfileRepository,
         IUserRepository userRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this._userProfileRepository = userProfileRepository;
            _app = app;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
           PushNotificationType.ChangeUserType,
        };

        /// <summary>
        /// A local notification is always raised for this type.
        /// </summary>
        public override bool ShouldCreateLocalNotification(PushNotification notification)
        {
            return true;
        }

        public override void Handle(PushNotification notification)
        {
            // Only UserType is copied from the payload. A null CurrentUser skips the save, but the
            // drawer menu still resyncs.
            var profile = JsonConvert.DeserializeObject<UserProfile>(notification.AdditionalData);
            if (_app.CurrentUser != null)
            {
                _app.CurrentUser.Profile.UserType = profile.UserType;
                _app.SetSetting(AppSettings.AppUser, _app.CurrentUser);
            }
            NavigationService.NotifyViewModel<DrawerMenuViewModel>(this, ViewModelNotificationType.ReSync, null);
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            var profile = JsonConvert.DeserializeObject<UserProfile>(notification.AdditionalData);
            if (_app.CurrentUser != null)
            {
                // Repeats the update from Handle, so the stored type matches the payload before
                // any navigation.
                _app.CurrentUser.Profile.UserType = profile.UserType;
                _app.SetSetting(AppSettings.AppUser, _app.CurrentUser);
            }
            if (profile.UserType == UserType.GeneralUser)
            {
                // General users are sent to ModelViewModel, and promoter users get a mode switch
                // instead.
                await NavigationService.NavigateToAsync<ModelViewModel>();
            }
            if (profile.UserType == UserType.PromoterUser)
            {
                // The switch is skipped when the app is already in promoter mode. It runs on the
                // main thread because it replaces the main view model.
                if (_app.AppMode != AppMode.PromoterMode)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _app.AppMode = AppMode.PromoterMode;
                        _app.SetSetting(AppSettings.AppMode, AppMode.PromoterMode);
                        NavigationService.SetMainViewModel<PromoterMainViewModel>();
                    });
            }
            NavigationService.NotifyViewModel<DrawerMenuViewModel>(this, ViewModelNotificationType.ReSync, null);
        }
    }
}
