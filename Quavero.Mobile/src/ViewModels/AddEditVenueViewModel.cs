using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Adds a venue, a club with a name and an address in the current city, while a club is being
    /// picked.
    /// </summary>
    public class AddEditVenueViewModel : AddEditViewModel<Club>
    {
        public AddEditVenueViewModel(IClubRepository clubRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(clubRepository, app, dialogsService, navigationService, insightsService)
        {
            Title = QuaveroRes.NewClub;
        }

        /// <summary>
        /// The name can be typed only for a venue that is not stored yet.
        /// </summary>
        public bool IsNew => !IsEditMode;

        public override void Init(object args)
        {
            base.Init(args);

            // A new venue belongs to the city the clubs are being picked in.
            if (!IsEditMode && CurrentCity != null)
            {
                Model.City = CurrentCity;
                Model.CityId = CurrentCity.Id;
            }
        }

        public override Task<bool> Validate()
        {
            if (string.IsNullOrWhiteSpace(Model.Name))
            {
                Dialogs.Alert(QuaveroRes.VenueNameRequired);

                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }
    }
}
