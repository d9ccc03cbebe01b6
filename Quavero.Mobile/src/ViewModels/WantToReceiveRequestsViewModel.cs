using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Other guests may ask to join a table that is public. The answer is the button's
    /// text, Yes or No.
    /// </summary>
    public class WantToReceiveRequestsViewModel : GroupWizardViewModel
    {
        public WantToReceiveRequestsViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

        public ICommand SetAnswerCommand => new RelayCommandWithArgsAsync<string>(async answer =>
        {
            Model.IsPublicTableBooking = answer == QuaveroRes.Yes;
            await NavigateToWhere();
        }, this);
    }
}
