using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Views;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The organiser edits an invitee who is not an app user: names, phone, email, gender and
    /// photo, or removes the invitation. The caller gets Saved or Deleted back.
    /// </summary>
    public class EditNonUserProfileViewModel : AddEditViewModel<UserProfile>
    {
        private readonly IMediaUploaderService _mediaUploaderService;
        private object _imageSource;
        private bool _switchGender;

        public EditNonUserProfileViewModel(IUserProfileRepository userProfileRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IMediaUploaderService mediaUploaderService)
            : base(userProfileRepository, app, dialogsService, navigationService, insightsService)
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

        /// <summary>
        /// On for a girl, off for a boy.
        /// </summary>
        public bool SwitchGender
        {
            get { return _switchGender; }
            set
            {
                if (_switchGender == value)
                    return;

                _switchGender = value;
                OnPropertyChanged();
            }
        }

        public ICommand OnSwitchGender => new RelayCommandWithArgs<string>(female =>
        {
            // The argument is the switch state as text. Only "true" in lower case counts as
            // female; anything else, null included, counts as male.
            SwitchGender = female == bool.TrueString.ToLowerInvariant();
            // The model follows the switch, so after a toggle the gender is never Unknown.
            Model.Gender = SwitchGender ? Gender.Female : Gender.Male;
        }, this);

        public ICommand ChangeProfilePicture => new RelayCommandAsync(async () =>
        {
            await _mediaUploaderService.TakeAndUploadImageToNonUserProfile(Model, picture => ImageSource = new CustomStreamSource(picture.CopySource()));
        }, this);

        public ICommand RemoveFromInvited => new RelayCommandAsync(async () =>
        {
            // Declining leaves the page open and the result unchanged.
            if (!await Dialogs.QuestionAsync(QuaveroRes.AreYouSureRemoveInvitation, QuaveroRes.Confirmation, QuaveroRes.Yes, QuaveroRes.No))
                return;

            // Nothing is deleted here. The caller receives the model with status Deleted and has
            // to act on it.
            Result.Model = Model;
            Result.Status = AddEditResultStatus.Deleted;
            await Navigation.PopAsync();
        }, this);

        public override void Init(object args)
        {
            base.Init(args);
            Title = QuaveroRes.EditContact;
            // The switch is off for every gender except Female, Unknown included, and Model.Gender
            // is not changed here.
            SwitchGender = Model.Gender == Gender.Female;
            ImageSource = new ProfileImageConverter().Convert(Model, null, null, null);
        }
    }
}
