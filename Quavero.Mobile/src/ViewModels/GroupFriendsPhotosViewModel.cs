using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Photos of the friends without the app, taken or picked by the organiser; a tap on a
    /// friend changes theirs.
    /// </summary>
    public class GroupFriendsPhotosViewModel : GroupWizardViewModel
    {
        private readonly IMediaUploaderService _mediaUploaderService;
        private CustomObservableCollection<GroupInvitation> _friendsInvitations;

        public GroupFriendsPhotosViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IMediaUploaderService mediaUploaderService)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _mediaUploaderService = mediaUploaderService;
        }

        public CustomObservableCollection<GroupInvitation> FriendsInvitations
        {
            get { return _friendsInvitations; }
            set
            {
                if (Equals(_friendsInvitations, value))
                    return;

                _friendsInvitations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The friend tapped; always reads null so the same row can be tapped again.
        /// </summary>
        public GroupInvitation SelectedInvitation
        {
            get { return null; }
            set
            {
                // A tap opens the photo picker for that friend.
                if (value != null)
                    ChangePhoto.Execute(value);

                // Raised even for null so the list reads back null and clears its highlight.
                OnPropertyChanged();
            }
        }

        public override void Init(object args)
        {
            base.Init(args);
            ShowFriends();
        }

        private void ShowFriends()
        {
            // Only invitations without a ToId, so app users with their own photo are left out. A
            // new collection is built each time so the rows show changed photos.
            FriendsInvitations = new CustomObservableCollection<GroupInvitation>(Friends.Where(x => x.ToId == null));
        }

        private ICommand ChangePhoto => new RelayCommandWithArgsAsync<GroupInvitation>(async invitation =>
        {
            await _mediaUploaderService.TakeAndUploadImageToNonUserProfile(invitation.ToProfile);
            // Rebuilt after the upload so the new picture appears.
            ShowFriends();
        }, this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            await NavigateToFriendsAgePage();
        }, this);
    }
}
