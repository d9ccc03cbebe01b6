using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The first step of a group made from a gallery: the party date it came with, which the
    /// calendar may change, then the venues.
    /// </summary>
    public class GroupConfirmationDateViewModel : GroupWizardViewModel
    {
        public GroupConfirmationDateViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

        /// <summary>
        /// The "D" pattern is the current culture's long date. The value is null until Init has set
        /// Model.
        /// </summary>
        public string GroupConfirmationDate => Model?.PartyDate.ToString("D");

        public override void Init(object args)
        {
            base.Init(args);
            // Model is only set by base.Init, so the date binding has to be raised after it to
            // show the date the group came with.
            OnPropertyChanged(nameof(GroupConfirmationDate));
        }

        public ICommand PickDateCommand => new RelayCommandAsync(async () =>
        {
            await PickDate(partyDate =>
            {
                // The calendar's pick replaces the gallery date. The binding reads the formatted
                // text, so it is raised again here.
                Model.PartyDate = partyDate;
                OnPropertyChanged(nameof(GroupConfirmationDate));
                return Task.CompletedTask;
            });
        }, this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            await NavigateToWhere();
        }, this);
    }
}
