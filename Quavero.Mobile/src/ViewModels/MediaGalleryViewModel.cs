using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Swipeable photo gallery. Only the selected photo and its neighbours keep an ImageUrl, and
    /// owners can set a profile picture or delete photos from a tap menu.
    /// </summary>
    public class MediaGalleryViewModel : ViewModel
    {
        #region fields

        /// <summary>
        /// The number of positions on either side of the selection that keep their image. With
        /// index 3 selected among six photos, indices 2 to 4 load and 0, 1 and 5 get null.
        /// </summary>
        private const int MAX_IMAGE_DISPLAY = 1;

        private bool               _isProfileGallery;
        private bool               _isNotLoaded;
        private ObservableCollection<MediaViewModel> _medias;
        private MediaViewModel     _selectedMedia;
        private bool               _canDeleteMedias;

        private readonly Dictionary<string, ICommand> _tapCommandsMapping;

        private readonly IMediaRepository _mediaRepository;
        private readonly IUserProfileRepository _userProfileRepository;
        private readonly IAppUserService _appUserService;
        #endregion

        #region ctor

        public MediaGalleryViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IUserProfileRepository userProfileRepository, IMediaRepository mediaRepository
            , IAppUserService appUserService)
            : base(app, dialogsService, navigationService, insightsService)
        {
            Medias = new ObservableCollection<MediaViewModel>();
            _userProfileRepository = userProfileRepository;
            _mediaRepository       = mediaRepository;
            _appUserService        = appUserService;
            // Keys are the same localized labels that TapCommand puts in the menu, so the returned
            // label finds its command. Both must change together.
            _tapCommandsMapping    = new Dictionary<string, ICommand>
            {
                {QuaveroRes.MakeProfilePicture, MakeProfilePictureCommand},
                {QuaveroRes.DeletePhoto,        DeletePhotoCommand}
            };
        }

        #endregion

        #region props

        public bool IsProfileGallery
        {
            get { return _isProfileGallery; }
            set
            {
                if (_isProfileGallery == value)
                {
                    return;
                }

                _isProfileGallery = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<MediaViewModel> Medias
        {
            get { return _medias; }
            set
            {
                if (Equals(_medias, value))
                {
                    return;
                }

                _medias = value;
                // The position depends on the collection, so it is raised along with it.
                OnPropertyChanged("MediaPosition");
                OnPropertyChanged();
            }
        }



        public MediaViewModel SelectedMedia
        {
            get { return _selectedMedia; }
            set
            {
                if (Equals(_selectedMedia, value))
                {
                    return;
                }
                // Changes made between Init and OnAppearing are ignored. Init sets its own
                // selection before raising this flag.
                if (this._isNotLoaded)
                {
                    return;
                }

                _selectedMedia = value;

                OnPropertyChanged();
                OnPropertyChanged("MediaPosition");
            }
        }

        public int MediaPosition
        {
            get
            {
                if (SelectedMedia == null)
                {
                    return 0;
                }

                var currentIndex = Medias.IndexOf(SelectedMedia);

                // A selection not found in Medias (index -1) reports position 0.
                return currentIndex > 0 ? currentIndex : 0;
            }
        }

        public bool CanDeleteMedias
        {
            get { return _canDeleteMedias; }
            set
            {
                if (_canDeleteMedias == value)
                {
                    return;
                }

                _canDeleteMedias = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region command handlers

        public ICommand TapCommand
        {
            get
            {
                return new RelayCommandWithArgsAsync<MediaViewModel>(async (MediaViewModel mediaVM) =>
                {
                    if (mediaVM != null)
                    {
                        var isSelf = this.CurrentUser?.Profile?.Id != null && this.CurrentUser.Profile.Id == mediaVM.Model?.UserProfileId;
                        var actions = new List<string>();

                        // Other users' photos outside a profile gallery open the detail page
                        // instead of a menu.
                        if (!IsProfileGallery && !isSelf)
                        {
                            await Navigation.NavigateToAsync<PhotoDetailViewModel>(mediaVM.ImageUrl);
                            return;
                        }

                        // Owners can always delete. Setting the profile picture is offered only in
                        // a profile gallery. With no actions, no menu opens.
                        if (isSelf)
                        {
                            if (IsProfileGallery)
                            {
                                actions.Add(QuaveroRes.MakeProfilePicture);
                            }

                            actions.Add(QuaveroRes.DeletePhoto);
                        }

                        if (actions.Count > 0)
                        {
                            InvokeMenuCommand(await Dialogs.ActionMenu(null, QuaveroRes.Cancel, null, actions.ToArray()), mediaVM);
                        }
                    }

                });
            }
        }

        public ICommand MakeProfilePictureCommand
        {
            get
            {
                return new RelayCommandWithArgsAsync<MediaViewModel>(async (MediaViewModel mediaVM) =>
                {
                    try
                    {
                        Dialogs.ShowLoading(string.Empty);

                        var currentMedia = mediaVM.Model;
                        // The media is stored again with the Profile type, then the profile is
                        // refreshed and the details page resynced.
                        currentMedia.Type = MediaType.Profile;

                        await _mediaRepository.InsertAsync(currentMedia, true);
                        await _appUserService.RefreshProfile();

                        Navigation.NotifyViewModel<UserProfileDetailsViewModel>(this, ViewModelNotificationType.ReSync, null);
                    }
                    catch (Exception e)
                    {
                        ReportError(e, QuaveroRes.UserProfileUpdateError, true);
                    }
                    finally
                    {

                        // Runs on success and failure alike, so the gallery always closes after
                        // this command.
                        Dialogs.HideLoading();
                        await Navigation.PopAsync();
                    }
                });
            }
        }

        public ICommand DeletePhotoCommand
        {
            get
            {
                return new RelayCommandWithArgsAsync<MediaViewModel>(async (MediaViewModel mediaVm) =>
                {
                    try
                    {
                        var answer = await Dialogs.QuestionAsync(QuaveroRes.ConfirmationDeletePhoto, QuaveroRes.Confirmation, QuaveroRes.Yes, QuaveroRes.No);

                        if (!answer)
                        {
                            return;
                        }

                        if (Medias == null || !Medias.Any())
                        {
                            return;
                        }

                        IsBusy = true;

                        // Removing the only photo also leaves the gallery.
                        if (Medias.Count == 1)
                        {
                            // last photo
                            Medias.Remove(mediaVm);
                            await Navigation.PopAsync();
                        }
                        else if (Medias.Contains(mediaVm))
                        {
                            var selectedIndex = Medias.IndexOf(mediaVm);
                            // A neighbour is selected before removal so the selection never points
                            // at a removed item. Deleting index 0 selects old index 1; deleting
                            // index 2 selects index 1.
                            var newIndex      = selectedIndex == 0 ? 1 : selectedIndex - 1;

                            SelectedMedia = Medias.ElementAt(newIndex);
                            Medias.Remove(mediaVm);
                        }


                        // The details page receives the URL of the removed photo.
                        Navigation.NotifyViewModel<UserProfileDetailsViewModel>(this, ViewModelNotificationType.DeleteProfileMedia, mediaVm.Model.Url);
                    }
                    catch (Exception e)
                    {
                        ReportError(e, QuaveroRes.MediaDeleteError, true);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        private async Task UpdateUserProfile()
        {
            this.App.SetSetting(AppSettings.AppUser, CurrentUser);
            await _userProfileRepository.UpdateAsync(CurrentUser.Profile);
        }
        #endregion

        #region event handlers

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "SelectedMedia"
                && SelectedMedia != null)
            {
                // Recomputed on every selection change. A null selection leaves the URLs as they
                // are.
                var selectedIndex = Medias.IndexOf(SelectedMedia);
                for (var i = 0; i < Medias.Count; i++)
                {
                    var item = Medias[i];
                    item.ImageUrl = Math.Abs(i - selectedIndex) > MAX_IMAGE_DISPLAY ? null : item.Model.Url;
                }
            }
        }
        #endregion

        public override void Init(object args)
        {
            base.Init(args);

            // A single Media opens a one-photo, non-profile gallery, and the load guard is never
            // raised for it.
            if (args is Media singleMedia)
            {
                var mediaVm = new MediaViewModel(singleMedia, this.App, Dialogs, Navigation, Insights, _userProfileRepository, _mediaRepository);
                Medias.Add(mediaVm);
                SelectedMedia = mediaVm;
                return;
            }

            var galleryOptions = args as MediaGalleryOptions;
            if (galleryOptions == null || galleryOptions.Medias == null)
            {
                // Missing options are reported and leave the gallery empty.
                this.ReportError(new ArgumentNullException(nameof(args)), QuaveroRes.GeneralError, true);
                return;
            }

            IsProfileGallery = galleryOptions.IsProfile;

            Medias = galleryOptions.Medias.Select(x => new MediaViewModel(x, this.App, Dialogs, Navigation, Insights, _userProfileRepository, _mediaRepository)).ToObservableCollection();
            // A match needs the same reference or the same Id, and in both cases the same Url.
            if (galleryOptions.SelectedMedia != null)
            {
                // set selected media
                SelectedMedia = Medias.FirstOrDefault(x => (x.Model == galleryOptions.SelectedMedia || x.Model.Id == galleryOptions.SelectedMedia.Id) && x.Model.Url == galleryOptions.SelectedMedia.Url);
            }

            _isNotLoaded = true;
        }

        public override void OnAppearing()
        {
            // Cleared before the base call so that selection changes made while appearing are
            // accepted.
            _isNotLoaded = false;
            base.OnAppearing();
        }

        private void InvokeMenuCommand(string selectedMenuItem, MediaViewModel selectedViewModel)
        {
            // A cancelled menu, an unknown label or a missing current profile does nothing.
            if (this.CurrentUser?.Profile != null && !string.IsNullOrWhiteSpace(selectedMenuItem) && _tapCommandsMapping.ContainsKey(selectedMenuItem))
            {
                _tapCommandsMapping[selectedMenuItem]?.Execute(selectedViewModel);
            }
        }
    }
}
