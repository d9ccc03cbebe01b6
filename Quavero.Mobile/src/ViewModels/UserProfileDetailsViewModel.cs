using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Mobile.Views;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A user's profile, the current user's own or another's: pictures, rating, and adding or
    /// removing them as a contact. Opened with the User or the UserProfile. The owner adds photos
    /// here and manages them in the gallery.
    /// </summary>
    public class UserProfileDetailsViewModel : DetailsViewModel<UserProfile>
    {
        private readonly IFriendshipRepository _friendshipRepository;
        private readonly IUserRepository _userRepository;
        private readonly IMediaRepository _mediaRepository;
        private readonly IMediaUploaderService _mediaUploaderService;

        private User _user;
        private object _imageSource;
        private ObservableCollection<Media> _profileMedias;
        private bool _isFriend;
        private bool _isFriendshipLoaded;

        public UserProfileDetailsViewModel(IUserProfileRepository userProfileRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IFriendshipRepository friendshipRepository, IUserRepository userRepository, IMediaRepository mediaRepository, IMediaUploaderService mediaUploaderService)
            : base(userProfileRepository, app, dialogsService, navigationService, insightsService)
        {
            _friendshipRepository = friendshipRepository;
            _userRepository = userRepository;
            _mediaRepository = mediaRepository;
            _mediaUploaderService = mediaUploaderService;
            ProfileMedias = new ObservableCollection<Media>();
        }

        #region Properties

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

        public ObservableCollection<Media> ProfileMedias
        {
            get { return _profileMedias; }
            set
            {
                if (Equals(_profileMedias, value))
                    return;

                _profileMedias = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasMedia));
            }
        }

        public bool HasMedia => ProfileMedias != null && ProfileMedias.Any();

        /// <summary>
        /// Compares profile ids. False until Model is loaded.
        /// </summary>
        public bool IsCurrentUser => Model != null && Model.Id == CurrentUser?.Profile?.Id;

        public bool IsFriend
        {
            get { return _isFriend; }
            set
            {
                if (_isFriend == value)
                    return;

                _isFriend = value;
                OnPropertyChanged();
                // The button's visibility depends on IsFriend.
                OnPropertyChanged(nameof(IsAddContactButtonVisible));
            }
        }

        /// <summary>
        /// Hidden until the friendship has been looked up, so the button does not flash.
        /// </summary>
        public bool IsAddContactButtonVisible => _isFriendshipLoaded && !IsFriend && !IsCurrentUser && CurrentUser != null;

        #endregion

        #region Commands

        public ICommand OpenProfileImage => new RelayCommandAsync(async () =>
        {
            // A zero picture count opens nothing, even if medias exist.
            if (Model == null || Model.CountProfilePictures == 0)
                return;

            await OpenGalleryAt(ProfileMedias.FirstOrDefault());
        }, this);

        public ICommand OpenGallery => new RelayCommandWithArgsAsync<object>(async media =>
        {
            await OpenGalleryAt(media as Media);
        }, this);

        public ICommand TakePicture => new RelayCommandAsync(async () =>
        {
            // The callback shows the new picture at once; the profile is refreshed only when the
            // upload returns a media.
            var media = await _mediaUploaderService.TakeAndUploadImageToProfile(Model, false, true, picture => ImageSource = new CustomStreamSource(picture.CopySource()));
            if (media == null)
                return;

            await ProfileChanged();
        }, this);

        public ICommand AddContactCommand => new RelayCommandAsync(async () =>
        {
            // The User passed in is preferred; otherwise the user is looked up by profile id,
            // remotely unless offline.
            var friend = _user ?? await _userRepository.LoadUserByProfile(Model.Id, !IsOffline);
            if (friend == null)
                return;

            // A loaded user lacking a profile gets the shown one, so the friendship carries a
            // profile.
            friend.Profile = friend.Profile ?? Model;
            await _friendshipRepository.InsertAsync(new Friendship
            {
                UserId = CurrentUser.Id,
                FriendUserId = friend.Id,
                Friend = friend
            }, true);
            // Set only after the insert returns, so a failed insert leaves the button showing.
            IsFriend = true;
            Navigation.NotifyViewModel<ContactsListViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }, this);

        public ICommand RemoveContactCommand => new RelayCommandAsync(async () =>
        {
            // This lookup always passes false, unlike AddContactCommand.
            var friendUserId = _user?.Id ?? (await _userRepository.LoadUserByProfile(Model.Id, false))?.Id;
            var friendship = await _friendshipRepository.GetFriendshipBetweenUsers(CurrentUser.Id, friendUserId);
            // With no friendship found nothing is deleted, yet IsFriend still becomes false.
            if (friendship != null)
                await _friendshipRepository.DeleteAsync(friendship, true);

            IsFriend = false;
            Navigation.NotifyViewModel<ContactsListViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }, this);

        #endregion

        public ICommand EditProfile => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<EditProfileViewModel>(Model);
        }, this);

        public override void Init(object args)
        {
            // Accepts a User or a UserProfile. A User is unwrapped to its profile and kept for the
            // friendship ids.
            _user = args as User;
            base.Init(_user?.Profile ?? args);
            Title = Model?.FullName;
            // base.Init must set Model first, or IsCurrentUser is false and the edit item is never
            // added.
            if (IsCurrentUser)
                ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.EditProfile, Command = EditProfile });
        }

        public override async Task ProcessDataAsync()
        {
            if (Model == null)
                return;

            Title = Model.FullName;
            ImageSource = new ProfileImageConverter().Convert(Model, null, null, null);
            // A zero count gives an empty list, whatever GetProfileMedias would return.
            ProfileMedias = Model.CountProfilePictures == 0 ? new ObservableCollection<Media>() : Model.GetProfileMedias().ToObservableCollection();
            OnPropertyChanged(nameof(IsCurrentUser));

            if (CurrentUser != null && !IsCurrentUser)
            {
                // Falls back to the profile id when no user is found.
                var friendUserId = _user?.Id ?? (await _userRepository.LoadUserByProfile(Model.Id, false))?.Id ?? Model.Id;
                IsFriend = await _friendshipRepository.AreUsersFriends(CurrentUser.Id, friendUserId);
            }
            // Set even for one's own profile or with no user signed in, where the button stays
            // hidden anyway.
            _isFriendshipLoaded = true;
            OnPropertyChanged(nameof(IsAddContactButtonVisible));
        }

        /// <summary>
        /// The gallery deletes a picture by handing back its url.
        /// </summary>
        public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            base.OnNavigationServiceNotification(sender, notificationType, args);

            // This is async void, so the error is reported here because no caller sees it.
            if (notificationType == ViewModelNotificationType.DeleteProfileMedia && args is string url)
            {
                try
                {
                    await DeleteProfileMedia(url);
                }
                catch (Exception ex)
                {
                    ReportError(ex, QuaveroRes.MediaDeleteError);
                }
            }
        }

        private async Task DeleteProfileMedia(string url)
        {
            // The count is lowered even when no media matches the url, and it is kept at zero or
            // above: 1 becomes 0, and 0 stays 0.
            var media = await _mediaRepository.GetProfileMediaByUrl(url, Model.Id, !IsOffline);
            if (media != null)
                await _mediaRepository.DeleteAsync(media, true);

            Model.CountProfilePictures = Math.Max(0, Model.CountProfilePictures - 1);
            // The profile is saved before ProfileChanged reruns ProcessDataAsync, which rebuilds
            // the pictures from it.
            await Repository.UpdateAsync(Model, true);
            await ProfileChanged();
        }

        /// <summary>
        /// The current user's copy in the settings follows the profile shown.
        /// </summary>
        private async Task ProfileChanged()
        {
            // Only the current user's stored copy is replaced.
            if (IsCurrentUser)
            {
                CurrentUser.Profile = Model;
                App.SetSetting(AppSettings.AppUser, CurrentUser);
            }
            await ProcessDataAsync();
        }

        private async Task OpenGalleryAt(Media media)
        {
            // No pictures, no gallery.
            if (!HasMedia)
                return;

            // Falls back to the first picture. IsProfile is set only for the owner.
            await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions
            {
                Medias = ProfileMedias,
                SelectedMedia = media ?? ProfileMedias.First(),
                IsProfile = IsCurrentUser
            });
        }
    }
}
