using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Friends from the phone's contacts (invited as they are picked), then the friends on the
    /// app.
    /// </summary>
    public class GroupWhoViewModel : GroupWizardViewModel
    {
        private readonly IGroupInvitationService _groupInvitationService;
        private int _phoneContactsCount;

        public GroupWhoViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IGroupInvitationService groupInvitationService)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _groupInvitationService = groupInvitationService;
        }

        public int PhoneContactsCount
        {
            get { return _phoneContactsCount; }
            set
            {
                if (_phoneContactsCount == value)
                    return;

                _phoneContactsCount = value;
                OnPropertyChanged();
            }
        }

        public ICommand InviteFromPhoneContactsCommand => new RelayCommandAsync(async () =>
        {
            // The group's invitations are handed to the service before each pick from the
            // contacts.
            _groupInvitationService.SetOriginalInvitations(Model.Invitations);
            var result = await _groupInvitationService.AddPhoneContacts(Model, true);
            if (result.Status == MultipleSelectionResultStatus.Done)
                PhoneContactsCount += result.SelectedItems.Count;
        }, this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // Next always goes on, even with no contacts picked.
            await Navigation.NavigateToAsync<GroupAppContactsViewModel>(Model);
        }, this);
    }
}
