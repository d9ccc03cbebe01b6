using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Mobile.Views;
using Quavero.Res;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public class NonUserProfileDetailViewModel : AddEditViewModel<UserProfile>
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IMediaUploaderService _mediaUploaderService;
        private readonly IPhoneService _phoneService;
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private object _imageSource;
        private bool _switchGender;
        private bool _canEdit;
        private Group _relatedGroup;
        private bool _isUploadingPicture;

        public NonUserProfileDetailViewModel(IUserProfileRepository userProfileRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IGroupRepository groupRepository,
            IMediaUploaderService mediaUploaderService,
            IPhoneService phoneService,
            IGroupInvitationRepository groupInvitationRepository) :
            base(userProfileRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupRepository = groupRepository;
            _mediaUploaderService = mediaUploaderService;
            _phoneService = phoneService;
            _groupInvitationRepository = groupInvitationRepository;
        }

        public override string CancelTitle
        {
            get
            {
                return QuaveroRes.Back;
            }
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

        public bool SwitchGender
        {
            get { return _switchGender; }
            set
            {
                if (_switchGender == value)
                {
                    return;
                }

                _switchGender = value;
                OnPropertyChanged();
            }
        }

        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                if (_canEdit == value)
                {
                    return;
                }

                _canEdit = value;
                OnPropertyChanged();
            }
        }

        public Group RelatedGroup
        {
            get { return _relatedGroup; }
            set
            {
                if (Equals(_relatedGroup, value))
                {
                    return;
                }
                _relatedGroup = value;
                OnPropertyChanged();
            }
        }

        public bool IsUploadingPicture
        {
            get { return _isUploadingPicture; }
            set
            {
                if (_isUploadingPicture == value)
                {
                    return;
                }

                _isUploadingPicture = value;
                OnPropertyChanged();
            }
        }

        #region Lifecycle
        /// <summary>
        /// Options from the group screen supply CanEdit and the group; for any other argument
        /// RelatedGroup stays null and only a SuperAdmin gets the Edit item.
        /// </summary>
        public override void Init(object args)
        {
            if (args is DetailsOptions<UserProfile, Group> detailsOpt)
            {
                CanEdit = detailsOpt.CanEdit;
                RelatedGroup = detailsOpt.RelatedEntity;
                base.Init(detailsOpt.Entity);
            }
            else
            {
                base.Init(args);
            }

            // On when the gender is Unknown.
            SwitchGender = Model.Gender == Gender.Unknown;

            ImageSource = new ProfileImageConverter().Convert(Model, null, null, null);

            PopAfterSave = false;
            // Clear first so running Init again does not add a second Edit item.
            ToolbarItems.Clear();
            
            if (CurrentUser.Profile.UserType == UserType.SuperAdmin || CanEdit)
            {
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = QuaveroRes.EditProfile,
                    Command = Edit
                });
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Opens the edit screen. A cancelled edit only reloads local data and stays here; a save
        /// or delete updates the caches, refreshes the group screen, leaves this screen and then
        /// pushes group changes.
        /// </summary>
        public ICommand Edit => new RelayCommandAsync(async () =>
        {
            var result = await this.Navigation.NavigateToAddEditModel<EditNonUserProfileViewModel, UserProfile>(Model);

            if (result.Status == AddEditResultStatus.Cancelled)
            {
                await RefreshLocalData();
                return;
            }

            // Set before the lookup below, because the invitation is matched on Model.Id.
            Model = result.Model;

            var invitation = RelatedGroup?.Invitations?.FirstOrDefault(x => x.ToProfile.Id == Model.Id);
            // With no group or no matching invitation, the result is kept but this screen stays
            // open and the group screen is not told to refresh.
            if (invitation == null)
                return;

            if (result.Status == AddEditResultStatus.Saved)
            {
                await UpcacheGroupInvitation();
            }
            else if (result.Status == AddEditResultStatus.Deleted)
            {
                // The group cache is updated before the invitation is deleted.
                RelatedGroup.Invitations.Remove(invitation);
                await _groupRepository.UpsertToCache(RelatedGroup);
                await _groupInvitationRepository.DeleteAsync(invitation, false);
            }

            Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            await Navigation.PopAsync();

            // Runs after the pop, so leaving the screen does not wait for this.
            await _groupRepository.PushAsync();
        }, this);

        public ICommand SendMail => new RelayCommand(() =>
        {
            try
            {
                _phoneService.SendEmail(Model.Email, string.Format(QuaveroRes.DefaultMessage, Model.FullName));
            }
            catch (Exception ex)
            {
                this.ReportError(ex, QuaveroRes.CantSendMail, true);
            }
        }, this, null, "SendMail");

        /// <summary>
        /// Does nothing when there is no phone number. Otherwise it offers a call or a text
        /// message.
        /// </summary>
        public ICommand Call => new RelayCommandAsync(async () =>
        {
            if (string.IsNullOrWhiteSpace(Model.PhoneNumber))
                return;

            try
            {
                var items = new[]
                {
                    QuaveroRes.Call,
                    QuaveroRes.SendSms
                };
                var selection = await Dialogs.ActionMenu(QuaveroRes.ChooseAction, QuaveroRes.Cancel, null, items);
                if (selection == items[0])
                {
                    _phoneService.MakeCall(Model.PhoneNumber);
                }
                else if (selection == items[1])
                {
                    _phoneService.SendSMS(Model.PhoneNumber, string.Format(QuaveroRes.DefaultMessage, Model.FullName));
                }
            }
            catch (Exception ex)
            {
                this.ReportError(ex, QuaveroRes.CantCallOrSendSms, true);
            }
        }, this);

        public ICommand RemoveFromInvited => new RelayCommandAsync(async () =>
        {
            if (!await Dialogs.QuestionAsync(QuaveroRes.AreYouSureRemoveInvitation, QuaveroRes.Confirmation, QuaveroRes.Yes, QuaveroRes.No))
                return;

            // Result is marked Deleted before the cache work so the caller sees the removal.
            Result.Model = Model;
            Result.Status = AddEditResultStatus.Deleted;

            var invitation = RelatedGroup?.Invitations?.FirstOrDefault(x => x.ToProfile.Id == Model.Id);
            RelatedGroup.Invitations.Remove(invitation);
            await _groupRepository.UpsertToCache(RelatedGroup);
            await _groupInvitationRepository.DeleteAsync(invitation, true);

            Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            await Navigation.PopAsync();
        }, this);

        /// <summary>
        /// With a picture, any upload in progress is awaited first so the gallery shows the new
        /// image. With none, tapping starts the change-picture flow.
        /// </summary>
        public ICommand TapProfilePictureCommand => new RelayCommandAsync(async () =>
        {
            if (Model.CountProfilePictures > 0)
            {
                var profilePicture = ProfileMediaHelper.GetProfilePicture(Model.Id);

                await WaitImageUpload();

                await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions
                {
                    Medias = new ObservableCollection<Media> { profilePicture },
                    SelectedMedia = profilePicture
                });
            }
            else
            {
                ChangeProfilePicture.Execute(null);
            }
        }, this);

        public ICommand ChangeProfilePicture => new RelayCommandAsync(async () =>
        {
            IsBusy = true;
            // This flag is what WaitImageUpload and CanClose wait on until the upload is done.
            IsUploadingPicture = true;

            // Shows the chosen image at once, before the upload completes.
            Action<MediaFile> showProfilePicture = (picture) =>
            {

                ImageSource = new CustomStreamSource(picture.Source);
            };

            try
            {
                await _mediaUploaderService.TakeAndUploadImageToNonUserProfile(Model, showProfilePicture);

                // Writes the updated profile into the cached invitation so the group screen shows the
                // new picture.
                await UpcacheGroupInvitation();
                Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            }
            finally
            {
                IsBusy = false;
                IsUploadingPicture = false;
            }
        }, this);

        /// <summary>
        /// Copies the current Model into the group's invitation for this profile and re-caches both
        /// the invitation and the group. Does nothing when no invitation matches.
        /// </summary>
        private async Task UpcacheGroupInvitation()
        {
            var invitation = RelatedGroup?.Invitations?.FirstOrDefault(x => x.ToProfile.Id == Model.Id);
            if (invitation == null)
                return;

            invitation.ToProfile = Model;
            await _groupInvitationRepository.UpsertToCache(invitation);
            await _groupRepository.UpsertToCache(RelatedGroup);
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Never blocks closing, but first waits for a running picture upload.
        /// </summary>
        public override async Task<bool> CanClose()
        {
            await WaitImageUpload();

            return true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Polls every 100 ms under a loading dialog for as long as IsUploadingPicture stays set.
        /// Returns at once when no upload is running.
        /// </summary>
        private async Task WaitImageUpload()
        {
            if (IsUploadingPicture)
            {
                Dialogs.ShowLoading(QuaveroRes.UploadingPhoto);

                while (IsUploadingPicture)
                {
                    await Task.Delay(100);
                }

                Dialogs.HideLoading();
            }
        }
        #endregion
    }
}
