using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A party made only to try the app is cancelled: the group is not stored, the invitations
    /// and club requests already stored on the way are deleted, and the wizard closes.
    /// </summary>
    public class GroupTestingViewModel : GroupWizardViewModel
    {
        public GroupTestingViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

        public ICommand CancelCommand => new RelayCommandAsync(async () =>
        {
            foreach (var invitation in Model.Invitations.Where(x => x.Id != null && !x.Deleted))
                await GroupInvitationsRepository.DeleteAsync(invitation, false);
            await ClubRequestRepository.SaveLocalGroupClubRequests(Model, new List<ClubRequest>());
            await Repository.PushAsync();

            CloseWizard();
        }, this);
    }
}
