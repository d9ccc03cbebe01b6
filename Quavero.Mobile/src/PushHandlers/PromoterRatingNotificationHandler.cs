using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Xamarin.Forms;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles UpdatedRating. AdditionalData is the new rating as text.
    /// </summary>
    public class PromoterRatingNotificationHandler : BasePushNotificationHandler
    {
        private IUserProfileRepository _userProfileRepository;
        private IApp _app;

        public PromoterRatingNotificationHandler(IApp app,
            INavigationService navigationService,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            IUserProfileRepository userProfileRepository,
            IUserRepository userRepository)
            : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _userProfileRepository = userProfileRepository;
            _app = app;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.UpdatedRating
        };

        public override bool ShouldCreateLocalNotification(PushNotification notification)
        {
            return true;
        }

        /// <summary>
        /// The base is skipped, so there is no event log, no receipt stamp and no saved
        /// notification.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            await this.UpdatePromoterRating(notification);
        }

        public async override Task NavigateToDetails(PushNotification notification)
        {
            // Requires a signed-in user. The rating is re-applied before the user's own profile
            // opens, so it is current even if Handle failed.
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData) && this._app.CurrentUser != null)
            {
                await this.UpdatePromoterRating(notification);
                await navigationService.NavigateToAsync<UserProfileDetailsViewModel>(this._app.CurrentUser);
            }
        }

        private async Task UpdatePromoterRating(PushNotification notification)
        {
            try
            {
                float newPromoterRating;
                // The return value is ignored. Unparsable text leaves 0, which the check below
                // rejects. "4.5" sets 4.5, while "0", "-1" and "abc" change nothing. Parsing
                // uses the invariant culture.
                float.TryParse(notification.AdditionalData, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out newPromoterRating);
                if (this._app.CurrentUser != null && this._app.CurrentUser.Profile != null && newPromoterRating > 0.0f)
                {
                    this._app.CurrentUser.Profile.Rating = newPromoterRating;
                    // The settings copy is written before the repository.
                    this._app.SetSetting(AppSettings.AppUser, this._app.CurrentUser);
                    await this._userProfileRepository.UpdateAsync(this._app.CurrentUser.Profile);
                }
            }
            catch (Exception ex)
            {
                this.insightsService.ReportException(ex);
            }
        }
    }
}
