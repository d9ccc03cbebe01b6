using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    public class OffersViewModel : ListViewModel<ClubListing>
    {
        public OffersViewModel(IClubListingRepository clubListingRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(clubListingRepository, app, dialogsService, navigationService, insightsService)
        {
        }

        /// <summary>
        /// Tapping an offer does nothing; a completed task is returned so the base tap handling can
        /// await it.
        /// </summary>
        protected override Task ItemTappedAsync(ClubListing item)
        {
            return Task.FromResult(true);
        }
    }
}
