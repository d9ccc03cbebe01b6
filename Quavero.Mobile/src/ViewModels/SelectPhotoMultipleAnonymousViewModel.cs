using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// This ViewModel is used to select photo while creating a new group
    /// </summary>
    public class SelectPhotoMultipleAnonymousViewModel : MultiSelectionViewModel<Friendship>
    {
        #region Fields
        /// <summary>
        /// Collects photos for friends without accounts during group creation, then hands the same
        /// selection on to the age page.
        /// </summary>
        private MultipleSelectionOptions<Friendship> multipleSelectionOptions;
        private CustomObservableCollection<Friendship> _friendsInvitations;
        private readonly IMediaUploaderService _mediaUploaderService;
        private readonly IClubRequestRepository _clubRequestRepository;
        private readonly IGroupInvitationRepository _groupInvitationsRepository;
        private readonly IDeviceInfoService _deviceInfoService;
        private Group _group;
        #endregion 

        public SelectPhotoMultipleAnonymousViewModel(
            IFriendshipRepository friendshipRepository, 
            IRepository<Group> repository,
            IApp app,
            IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IMediaUploaderService mediaUploaderService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository, IDeviceInfoService deviceInfoService) : base(friendshipRepository, app, dialogsService, navigationService, insightsService)
        {
            _clubRequestRepository = clubRequestRepository;
            _groupInvitationsRepository = groupInvitationsRepository;
            _deviceInfoService = deviceInfoService;
            _mediaUploaderService = mediaUploaderService;

            // The list is never loaded from the server. Query matches no rows, and
            // FriendsInvitations is filled from InitialSelection in Init.
            RefreshOnStartup = false;
        }

        #region Query / Paging / Loading / Refreshing

        public override int PageSize => 100;

        public override IMobileServiceTableQuery<Friendship> Query =>
            base.Query.Where(x => false);

        /// <summary>
        /// Tapping an item does nothing here. Picture changes go through SelectedInvitation
        /// instead.
        /// </summary>
        protected override Task ItemTappedAsync(Friendship item)
        {
            return Task.FromResult<Friendship>(null);
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            await Task.FromResult<int>(0);
        }

        #endregion

        #region Public Properties

        public CustomObservableCollection<Friendship> FriendsInvitations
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

        public Friendship SelectedInvitation
        {
            get { return null; } //we don't want to store selecteditem on this page bcz every time you re-enter the page you would have to select it again
            set
            {
                // Since the getter always returns null, this returns only when value is null.
                // Every non-null selection opens the camera.
                if (Equals(SelectedInvitation, value))
                    return;

                if (value != null)
                    ChangeProfilePicture.Execute(value);

                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectedInvitation));
            }
        }
        #endregion

        #region Commands

        public ICommand ChangeProfilePicture
        {
            get
            {
                return new RelayCommandWithArgsAsync<Friendship>(async invitation =>
                {
                    var profileMediaFile = await _mediaUploaderService.TakePicture(true);

                    // If no picture comes back, the command ends without uploading or showing a
                    // loading dialog.
                    if (profileMediaFile == null)
                        return;

                    var filePath = profileMediaFile.Path;
                    if (profileMediaFile != null)
                    {
                        // Polls every 100 ms until the app is visible again, before showing the
                        // loading dialog.
                        while (!App.IsVisible)
                            await Task.Delay(100);

                        Dialogs.ShowLoading(QuaveroRes.UploadingPhoto);
                        try
                        {

                        // A friend without an Id is given a new GUID in "N" format (32 hex digits,
                        // no hyphens) before the upload.
                        if (invitation.Friend.Id == null)
                            invitation.Friend.Id = Guid.NewGuid().ToString("N");

                        await _mediaUploaderService.UploadImageToNonUserProfile(invitation.Friend.Profile, profileMediaFile, createMedia: false, pushProfileToRemote: false);

                        // Friend is set to null and then back to the same instance. The value ends
                        // up unchanged; only the setter runs twice.
                        var friend = invitation.Friend;
                        invitation.Friend = null;
                        invitation.Friend = friend;
                        }
                        finally
                        {
                            Dialogs.HideLoading();
                        }
                    }
                }, this);
            }
        }

        public ICommand DoneCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // A photo is required only for ticket bookings. A friend counts as missing one
                    // only when it has a Profile with zero pictures. A friend with a null Profile
                    // is not counted.
                    if (IsMissingPhoto() && _group != null && _group.BookingType == BookingType.Ticket)
                    {
                        await Dialogs.AlertAsync(message: QuaveroRes.GuestListPhotoRequired, title: QuaveroRes.Clubbable);
                        return;
                    }

                    // The result is filled in before the age page opens. The same options object
                    // is passed on, so that page starts from the same initial selection.
                    MultiSelectionResult.Status = MultipleSelectionResultStatus.Done;
                    MultiSelectionResult.SelectedItems = FriendsInvitations;

                    var result = await Navigation.NavigateToMultiSelection<SelectAgeAnonymousViewModel, Friendship>(multipleSelectionOptions);

                    // This page finishes only when the age page ends with Done. Otherwise it stays
                    // open.
                    if (result.Status == MultipleSelectionResultStatus.Done)
                    {
                        Finish();
                        if (PopAfterSelection)
                            await Navigation.PopAsync();
                        else
                            MultiSelectionTask.TrySetResult(MultiSelectionResult);
                    }
                }, this);
            }
        }

        #endregion

        #region Private Methods
        private bool IsMissingPhoto()
        {
            return FriendsInvitations?.Any(a => a.Friend.Profile != null && a.Friend.Profile.CountProfilePictures == 0) ?? false;
        }

        #endregion

        #region BaseDtListViewModel implementation

        public override void Init(object args)
        {
            base.Init(args);

            multipleSelectionOptions = args as MultipleSelectionOptions<Friendship>;
            // args must be a MultipleSelectionOptions<Friendship>. Otherwise "as" gives null and
            // reading InitialSelection throws.
            FriendsInvitations = new CustomObservableCollection<Friendship>(multipleSelectionOptions.InitialSelection);

            // If AdditionalParam is not a Group, _group stays null and the ticket photo check is
            // skipped.
            _group = multipleSelectionOptions.AdditionalParam as Group;

            ToolbarItems.Clear();
            ToolbarItems.Add(
                new ToolbarItem
                {
                    Text = QuaveroRes.Next,
                    Command = DoneCommand
                });
        }

        #endregion
    }
}
