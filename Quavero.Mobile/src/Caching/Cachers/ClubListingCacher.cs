using System;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.Caching.Cachers
{
    /// <summary>
    /// Caches club listings for the user's city, covering one month from today.
    /// </summary>
    public class ClubListingCacher : IDataCacher
    {
        private readonly IClubListingRepository clubListingRepository;
        private readonly ICityRepository cityRepository;
        public bool IsRunning { get; set; }
        private readonly INavigationService navigationService;
        private readonly IDateTimeResolver dateTimeResolver;
        private readonly IApp app;


        /// <summary>
        /// CacheData skips this cacher, so Order only matters if another caller sorts by it.
        /// </summary>
        public int Order => 10;

        public ClubListingCacher(IClubListingRepository clubListingRepository, IApp app, ICityRepository cityRepository, INavigationService navigationService,
            IDateTimeResolver dateTimeResolver)
        {
            this.dateTimeResolver = dateTimeResolver;
            this.clubListingRepository = clubListingRepository;
            this.cityRepository = cityRepository;
            this.app = app;
            this.navigationService = navigationService;
        }

        public async Task Cache()
        {
            IsRunning = true;

            // Passes an offset of -4 hours to GetToday. The listing window below starts from this
            // value.
            var now = dateTimeResolver.GetToday((int)TimeSpan.FromHours(-4).TotalHours);
            // Uses the profile's city if there is one, otherwise the default city. If both are
            // missing, null is passed on.
            var currentCityId = app.CurrentUser?.Profile?.CityId ?? (await cityRepository.GetDefaultCity())?.Id;
            // The window runs one calendar month from now; for example, 10 Mar to 10 Apr.
            await clubListingRepository.CacheClubListings(currentCityId, now, now.AddMonths(1));
            IsRunning = false;
            // Sent only after the listings are stored, so WhatsOnViewModel reloads data that is
            // already cached.
            navigationService.NotifyViewModel<WhatsOnViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }
    }
}
