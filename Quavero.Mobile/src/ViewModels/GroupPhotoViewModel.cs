using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The organiser's photo, which promoters see first; the group needs one.
    /// </summary>
    public class GroupPhotoViewModel : GroupWizardViewModel
    {
        private readonly IMediaUploaderService _mediaUploaderService;
        private object _imageSource;
        /// <summary>
        /// True while a picture is taken and uploaded, so the page can show progress.
        /// </summary>
        private bool _isUploadingPicture;

        public GroupPhotoViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IMediaUploaderService mediaUploaderService)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _mediaUploaderService = mediaUploaderService;
        }

        public object ImageSource
        {
            get { return _imageSource; }
            set
            {
                if (Equals(_imageSource, value))
                    return;

                _imageSource = value;
                OnPropertyChanged();
            }
        }

        public bool IsUploadingPicture
        {
            get { return _isUploadingPicture; }
            set
            {
                if (_isUploadingPicture == value)
                    return;

                _isUploadingPicture = value;
                OnPropertyChanged();
            }
        }

        public override void Init(object args)
        {
            base.Init(args);
            // Shows the profile's current picture, if it has one, when the step opens.
            ImageSource = new ProfileImageConverter().Convert(Model.Admin.Profile, null, null, null);
        }

        public ICommand ChangeProfilePicture => new RelayCommandAsync(async () =>
        {
            // The flag is cleared in finally, so an upload that throws does not leave progress
            // showing.
            IsUploadingPicture = true;
            try
            {
                // The picture shown is the uploaded one: the image view would close the file's stream.
                if (await _mediaUploaderService.TakeAndUploadImageToProfile(Model.Admin.Profile, true, false) != null)
                    ImageSource = new ProfileImageConverter().Convert(Model.Admin.Profile, null, null, null);
            }
            finally
            {
                IsUploadingPicture = false;
            }
        }, this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // The check uses the profile's picture count, not the image shown, so a photo added
            // before the wizard also counts.
            if (Model.Admin.Profile.CountProfilePictures == 0)
            {
                await Dialogs.AlertAsync(QuaveroRes.PleaseAddPhoto);
                return;
            }

            // The friends' photos come next, only after the organiser has a photo.
            await NavigateToFriendsPhotosPage();
        }, this);
    }
}
