using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A group of one: back to the head count to add the friends, or on alone.
    /// </summary>
    public class GroupWithoutInvitationViewModel : GroupWizardViewModel
    {
        public GroupWithoutInvitationViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

        public ICommand GoingOutWithFriendCommand => new RelayCommandAsync(async () =>
        {
            // Pop returns to the page below, the head count, where friends can be added.
            await Navigation.PopAsync();
        }, this);

        public ICommand OnlyMeGettingOutCommand => new RelayCommandAsync(async () =>
        {
            // Goes on the same way as from the confirmation page, with a group of one.
            await NavigateFromConfirmationPage();
        }, this);
    }
}
