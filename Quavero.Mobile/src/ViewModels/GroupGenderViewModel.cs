using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The organiser's gender, asked before the head count when the profile has none. The
    /// answer is the button's text and is kept on the profile.
    /// </summary>
    public class GroupGenderViewModel : GroupWizardViewModel
    {
        private readonly IUserProfileRepository _userProfileRepository;

        public GroupGenderViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IUserProfileRepository userProfileRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _userProfileRepository = userProfileRepository;
        }

        public ICommand SetGender => new RelayCommandWithArgsAsync<string>(async gender =>
        {
            // Any text other than the female label counts as male, so the female button's text
            // must match this resource exactly.
            Model.Admin.Profile.Gender = gender == QuaveroRes.FemaleGender ? Gender.Female : Gender.Male;
            // The profile update finishes before the confirmation step opens.
            await _userProfileRepository.UpdateAsync(Model.Admin.Profile);
            await Navigation.NavigateToAsync<GroupConfirmationViewModel>(Model);
        }, this);
    }
}
