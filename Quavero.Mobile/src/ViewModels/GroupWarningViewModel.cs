using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The last step: "I'm serious" stores the group and ends the wizard, "just testing" asks to
    /// cancel the party.
    /// </summary>
    public class GroupWarningViewModel : GroupWizardViewModel
    {
        private readonly IUserProfileRepository _userProfileRepository;

        public GroupWarningViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IUserProfileRepository userProfileRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _userProfileRepository = userProfileRepository;
        }

        public ICommand TestingAppCommand => new RelayCommandAsync(async () =>
        {
            // The testing page is the one that asks about cancelling the party.
            await Navigation.NavigateToAsync<GroupTestingViewModel>(Model);
        }, this);

        public ICommand Save => new RelayCommandAsync(async () =>
        {
            // If storing throws, FinishWizard is never reached, and the user stays on this page.
            await SaveGroup(_userProfileRepository);
            FinishWizard();
        }, this);
    }
}
