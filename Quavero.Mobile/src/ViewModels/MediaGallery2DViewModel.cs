/*
 * Backs a media gallery screen whose pages of media can be tied to a party group. Init reads
 * MediaGallery2DOptions, wraps each inner media list as a page of MediaViewModel items, picks
 * toolbar actions from the app mode, the user's gender and the group's booking type, and builds
 * GroupedMedia with one entry per active invitation. The Invite and Join commands query the user's
 * groups for the party date and then create an offer, send chat messages or navigate on.
 * _isNotLoaded blocks view-driven selection from the start of Init until OnAppearing. Join and
 * Invite also run again when the matching navigation notification arrives.
 */
using Quavero.Enum;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Models;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Quavero.DTO.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Threading.Tasks;
using Quavero.Mobile.Services;
using Quavero.Mobile.DataProcessors;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public class MediaGallery2DViewModel : ViewModel
    {
        /// <summary>
        /// Gate read by the SelectedMedia setter; set in Init and cleared in OnAppearing.
        /// </summary>
        private bool _isNotLoaded;
        /// <summary>
        /// Set in Init only when the options ask for the hint and the app is in promoter mode;
        /// OnClosing reads it.
        /// </summary>
        private bool _showHint;
        private ObservableCollection<MediaViewModel> _selectedMedia;
        /// <summary>
        /// Outer collection holds the gallery pages and each inner collection holds the items of
        /// one page.
        /// </summary>
        private ObservableCollection<ObservableCollection<MediaViewModel>> _medias;
        private int _mediaPosition;
        /// <summary>
        /// Maps a menu item's text to the command InvokeMenuCommand runs for it.
        /// </summary>
        private readonly Dictionary<string, ICommand> _tapCommandsMapping;
        private readonly IMediaRepository _mediaRepository;
        private readonly IUserProfileRepository _userProfileRepository;
        private readonly IPromoterService _promoterService;
        private readonly ICityRepository _cityRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IOfferCreator _offerCreator;
        private readonly IOfferRepository _offerRepository;
        private readonly IChatService _chatService;
        private bool _isProfileGallery;
        private Group _group;
        private ObservableCollection<MediaGallery2DOptionsGrouped> _groupedMedia;
        private bool _shouldShowPromoterControls;
        private bool _canDeleteMedias;

        public MediaGallery2DViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IUserProfileRepository userProfileRepository, IMediaRepository mediaRepository,
            IOfferCreator offerCreator, IOfferRepository offerRepository, IChatService chatService,
            IPromoterService promoterService, ICityRepository cityRepository, IGroupRepository groupRepository) : base(app, dialogsService, navigationService, insightsService)
        {
            // Starts as an empty collection so bindings have something to read before Init fills
            // the pages.
            Medias = new ObservableCollection<ObservableCollection<MediaViewModel>>();
            _userProfileRepository = userProfileRepository;
            _mediaRepository = mediaRepository;
            _promoterService = promoterService;
            _cityRepository = cityRepository;
            _groupRepository = groupRepository;
            _offerCreator = offerCreator;
            _offerRepository = offerRepository;
            _chatService = chatService;
            _tapCommandsMapping = new Dictionary<string, ICommand>();
        }

        public bool IsProfileGallery
        {
            get { return _isProfileGallery; }
            set
            {
                if (_isProfileGallery == value) return;
                _isProfileGallery = value;
                OnPropertyChanged();
            }
        }

        public Group Group
        {
            get { return _group; }
            set
            {
                if (Equals(_group, value)) return;
                _group = value;
                OnPropertyChanged();
            }
        }

        public bool ShouldShowPromoterControls
        {
            get { return _shouldShowPromoterControls; }
            set
            {
                if (_shouldShowPromoterControls == value) return;
                _shouldShowPromoterControls = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Because this is async void, the alert is awaited before the setting is stored and before
        /// base.OnClosing runs. Closing therefore finishes only after the user dismisses the
        /// dialog.
        /// </summary>
        public override async void OnClosing()
        {
            if (_showHint)
            {
                await Dialogs.AlertAsync(QuaveroRes.SeenTabMessage, null, QuaveroRes.OK);

                // Records that the seen-tab message has been shown. The value written is true
                // whatever the user tapped.
                App.SetSetting(AppSettings.CheckedSeenTab, true);
            }

            base.OnClosing();
        }

        public ObservableCollection<ObservableCollection<MediaViewModel>> Medias
        {
            get { return _medias; }
            set
            {
                if (Equals(_medias, value)) return;
                // The Equals check runs first, so assigning the same collection instance raises no
                // change notification.
                SetProperty(ref _medias, value);
            }
        }

        public ObservableCollection<MediaViewModel> SelectedMedia
        {
            get { return _selectedMedia; }
            set
            {
                if (Equals(_selectedMedia, value)) return;

                // _isNotLoaded is true from the start of Init until OnAppearing. In that window,
                // selections pushed by the view are dropped.
                if (_isNotLoaded) return;

                _selectedMedia = value;
                OnPropertyChanged();
                // Also raises a change for MediaPosition, so a view bound to it reads the position
                // again after every accepted selection.
                OnPropertyChanged(nameof(MediaPosition));
            }
        }

        public int MediaPosition
        {
            get { return _mediaPosition; }
            set
            {
                if (_mediaPosition == value) return;
                // Negative positions are clamped, so assigning -3 stores 0. The equality test
                // compares the unclamped value, so -3 still passes it when the current position is
                // 0.
                SetProperty(ref _mediaPosition, Math.Max(value, 0));
            }
        }

        public ObservableCollection<MediaGallery2DOptionsGrouped> GroupedMedia
        {
            get { return _groupedMedia; }
            set
            {
                if (Equals(_groupedMedia, value)) return;
                SetProperty(ref _groupedMedia, value);
            }
        }

        public bool CanDeleteMedias
        {
            get { return _canDeleteMedias; }
            set
            {
                if (_canDeleteMedias == value) return;
                _canDeleteMedias = value;
                OnPropertyChanged();
            }
        }

        public ICommand TapCommand
        {
            get
            {
                // Each read of this property builds a new command instance. In Init every
                // MediaViewModel gets its own instance. A null argument does nothing, and
                // otherwise the media's ImageUrl is passed to PhotoDetailViewModel.
                return new RelayCommandWithArgsAsync<MediaViewModel>(async mediaVM =>
                {
                    if (mediaVM != null)
                    {
                        await Navigation.NavigateToAsync<PhotoDetailViewModel>(mediaVM.ImageUrl);
                    }
                }, this);
            }
        }

        public ICommand MakeProfilePictureCommand
        {
            get
            {
                return new RelayCommandWithArgsAsync<MediaViewModel>(async mediaVM =>
                {
                    // The page is popped first. The user is then saved to settings, the chosen
                    // media is stored again as the profile picture, the profile is updated
                    // locally, the details page is told to refresh from local data, and only then
                    // is the change pushed. Any failure in that sequence is reported with
                    // UserProfileUpdateError.
                    await Navigation.PopAsync();
                    App.SetSetting(AppSettings.AppUser, CurrentUser);

                    try
                    {
                        // This changes the shared model in place, so the media keeps the Profile
                        // type even if a later step throws. A null mediaVM fails here, inside the
                        // try, and goes to the same error report.
                        mediaVM.Model.Type = MediaType.Profile;
                        await _mediaRepository.InsertAsync(mediaVM.Model, false);
                        await _userProfileRepository.UpdateAsync(CurrentUser.Profile);

						Navigation.NotifyViewModel<UserProfileDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);						

                        await _userProfileRepository.PushAsync();
                    }
                    catch (Exception ex)
                    {
                        ReportError(ex, QuaveroRes.UserProfileUpdateError);
                    }
                }, this);
            }
        }

        public ICommand RequestBetterPhotos
        {
            get
            {
                return new RelayCommandWithArgsAsync<object>(async args =>
                {
                    // The whole Group is passed as it is, including null when no group was given
                    // in the options.
                    await _promoterService.RequestBetterPhotos(Group);

                }, this);
            }
        }

        public ICommand MakeOffer
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    if (Group != null)
                    {
                        // The callback ignores its result and only tells SeenGroupsViewModel to
                        // refresh from local data. When Group is null the command does nothing.
                        await _promoterService.MakeOffer(Group, result =>
                        {

                            Navigation.NotifyViewModel<SeenGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);

                        });
                    }
                }, this);
            }
        }

        public ICommand Invite
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var groupsWherePromoterPosted = await GetGroupsWhereUserIsPart();

                    // Only the first table-booking group returned for the party date is used as
                    // the source of the join offer.
                    var tableBookingGroup = groupsWherePromoterPosted.FirstOrDefault(x => x.BookingType == BookingType.TableBooking);
                

                    if (Group != null && tableBookingGroup != null)
                    {
                        // Offers are only made between groups in the same city. On a mismatch both
                        // City objects are loaded so the alert can name them, and the command
                        // stops there.
                        if (tableBookingGroup.CityId != Group.CityId)
                        {
                            tableBookingGroup.City = await _cityRepository.Get(tableBookingGroup.CityId);
                            Group.City = await _cityRepository.Get(Group.CityId);

                            await Dialogs.AlertAsync(string.Format(QuaveroRes.DifferentCityGroups,Group.City.Name,tableBookingGroup.City.Name));

                            return;
                        }
                        // The page is popped and offers are pushed only when the creator reports
                        // success. A false result leaves the user on this page with nothing
                        // pushed.
                        if (await _offerCreator.CreateJoinTableOffer(tableBookingGroup, Group))
                        {
                            Insights.TrackEvent("Invite To Join");
                            await Navigation.PopAsync();
                            await _offerRepository.PushAsync();
                        }
                    }
                    else if (groupsWherePromoterPosted.FirstOrDefault(x => x.BookingType == BookingType.NoTableBooking) != null)
                    {
                        await Dialogs.AlertAsync(QuaveroRes.InviteButHaveGuestList);
                    }
                    else //no groups - > show to create guest list
                    {
                        await Navigation.NavigateToAsync<NoTableBookingViewModel>(Group);
                    }
                }, this);
            }
        }

        public ICommand Join
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Any guest-list group on the party date counts. Without one, the user is sent
                    // to NoGuestListViewModel with this Group.
                    var hasGuestlist = (await GetGroupsWhereUserIsPart()).Any(x => x.BookingType == BookingType.NoTableBooking);

                    if (hasGuestlist)
                    {
                        //we have guestlist
                        try
                        {
                            var photoMessage = CreateJoinPhotoMessage();
                            var textMessage = CreateJoinTextMessage();

                            // The confirmation is shown, and not awaited, before either message is
                            // sent. The user sees it even if sending then fails, and such failures
                            // go only to Insights.
                            Dialogs.Alert(QuaveroRes.YourRequestHasBeenSent);

                            Insights.TrackEvent("Request To Join");

                            // The photo goes before the text, so the group chat gets the profile
                            // picture ahead of the request line.
                            await _chatService.SendMessage(photoMessage);
                            await _chatService.SendMessage(textMessage);
                        }
                        catch (Exception ex)
                        {
                            Insights.ReportException(ex);
                        }
                    }
                    else
                    {
                        await Navigation.NavigateToAsync<NoGuestListViewModel>(Group);
                    }
                }, this);
            }
        }

        /// <summary>
        /// Builds a group chat message, with no single recipient, whose attachment is the current
        /// user's profile picture. The Id is a fresh GUID written in "N" format: 32 hex digits with
        /// no hyphens.
        /// </summary>
        private ChatMessage CreateJoinPhotoMessage()
        {
            var myPhoto = ProfileMediaHelper.GetProfilePicture(App.CurrentUser.Profile.Id); 
            
            return new ChatMessage
            {
                Id = Guid.NewGuid().ToString("N"),
                From = CurrentUser,
                FromUserId = CurrentUser.Id,
                ToUserId = null,
                EventId = null,
                GroupId = Group?.Id,
                OfferId = null,
                AttachmentType = ChatAttachmentType.Photo,
                AttachmentLink = myPhoto.Url,
                ThumbnailLink = myPhoto.ThumbnailUrl,
                ChatRoomId = Group.Id,
                Status = MessageStatus.Unread,
                MessageDate = DateTimeOffset.UtcNow
            };
        }

        /// <summary>
        /// Builds the text half of a join request: the localized SomeoneAskedToJoinGroup string
        /// filled with the sender's first name, sent to the group's chat room.
        /// </summary>
        private ChatMessage CreateJoinTextMessage()
        {            
            return new ChatMessage
            {
                Id = Guid.NewGuid().ToString("N"),
                Message = string.Format(QuaveroRes.SomeoneAskedToJoinGroup, CurrentUser.Profile.FirstName),
                ChatRoomId = Group?.Id,
                From = CurrentUser,
                FromUserId = CurrentUser.Id,
                ToUserId = null,
                GroupId = Group?.Id,
                EventId = null,
                OfferId = null,
                Status = MessageStatus.Unread,
                MessageDate = DateTimeOffset.UtcNow
            };
        }

        /// <summary>
        /// Queries by the shown Group's party date, so Invite and Join only consider groups on the
        /// same date.
        /// </summary>
        private async Task<List<Group>> GetGroupsWhereUserIsPart() => await _groupRepository.GetGroupsWhereUserIsPart(Group.PartyDate);

        /// <summary>
        /// Keeping [CallerMemberName] lets the setters call OnPropertyChanged() with no argument
        /// and still raise their own property name.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }


        /// <summary>
        /// Turns a zero-based index into a one-based label. Index 0 of 5 pages gives the arguments
        /// 1 and 5.
        /// </summary>
        private void SetTitle(int selectedIndex)
        {
            Title = string.Format(QuaveroRes.Media_N_of_M, selectedIndex + 1, Medias.Count);
        }

        public override async void Init(object args)
        {
            base.Init(args);

            if (args is MediaGallery2DOptions options && options.Medias != null)
            {
                // Setting this before any await lets OnAppearing clear it even if the page
                // appears while Init is still running.
                _isNotLoaded = true;

                IsProfileGallery = options.IsProfile;
                ShouldShowPromoterControls = options.Group != null && App.AppMode == AppMode.PromoterMode;

                Group = options.Group;

                _showHint = options.ShowHint && App.AppMode == AppMode.PromoterMode;

                // Cleared before any item is added, so running Init again doesn't leave duplicate
                // actions.
                ToolbarItems.Clear();

                if (options.Group != null)
                {
                    if (App.AppMode == AppMode.PromoterMode)
                    {
                        // A promoter gets Make Offer while the group is open, or when no accepted
                        // offer exists for this promoter and group.
                        if (Group.GroupStatus == GroupStatus.Open || (await _offerRepository.GetAcceptedOffer(Group.PromoterId, Group.Id)) == null)
                            ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.MakeOffer, Command = MakeOffer });
                    }
                    else
                    {
                        // Outside promoter mode the action depends on both gender and booking
                        // type. A male user sees Invite on a guest-list group, a female user sees
                        // Join on a table-booking group, and any other pair gets no action.
                        if (App.CurrentUser?.Profile?.Gender == Gender.Male && Group.BookingType == BookingType.NoTableBooking)
                        {
                            ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.Invite, Command = Invite });
                        }
                        else if (App.CurrentUser?.Profile?.Gender == Gender.Female && Group.BookingType == BookingType.TableBooking)
                        {
                            ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.Join, Command = Join });
                        }
                    }
                }
                
                // Every item shares the TapCommand read here and keeps its own Url and
                // ThumbnailUrl as ImageUrl and ThumbnailUrl.
                Medias = options.Medias.Select(x => new ObservableCollection<MediaViewModel>(x.Select(y =>
                    new MediaViewModel(y, App, Dialogs, Navigation, Insights, _userProfileRepository, _mediaRepository)
                    {
                        TapCommand = TapCommand,
                        ImageUrl = y.Url,
                        ThumbnailUrl = y.ThumbnailUrl
                    }))).ToObservableCollection();

                List<MediaGallery2DOptionsGrouped> mediasGrouped = new List<MediaGallery2DOptionsGrouped>();

                var isPromoterMode = App.AppMode == AppMode.PromoterMode;

                // Despite its name, this is true only for profiles whose type is Admin or
                // Promoter.
                var userIsLoggedIn = CurrentUser != null && CurrentUser.Profile != null && (CurrentUser.Profile.UserType == UserType.Admin || CurrentUser.Profile.UserType == UserType.Promoter);

                // Keeps invitations that are not deleted, not declined and have a loaded
                // ToProfile. A null Group or invitation list gives an empty loop.
                var invitations = Group?.Invitations?.Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined);

                foreach (var invitation in invitations ?? Enumerable.Empty<GroupInvitation>())
                {
                    var mediaItem = new MediaGallery2DOptionsGrouped
                    {
                        UserProfileId = invitation.ToProfileId,
                        IsVisibleAge = invitation.ToProfile != null && invitation.ToProfile.Age != null && isPromoterMode && userIsLoggedIn,
                        UserProfile = invitation.ToProfile,
                        PartyAge = AgeHelper.GetUserAgeOnPartyDate(invitation.ToProfile.DateOfBirth, Group.PartyDate.DateTime)
                    };

                    // When several pages hold media of this profile, each one overwrites
                    // MediaModel, so the last matching page wins. With pages [A1, B1] and [A2] for
                    // profiles A and B, entry A ends up holding only A2.
                    foreach (var media in Medias)
                    {
                        if(media.Any(a => a.Model.UserProfileId == mediaItem.UserProfileId))
                        {
                            mediaItem.MediaModel = media.Where(a => a.Model.UserProfileId == mediaItem.UserProfileId).ToObservableCollection();
                        }
                    }

                    mediasGrouped.Add(mediaItem);
                }

                GroupedMedia = new ObservableCollection<MediaGallery2DOptionsGrouped>(mediasGrouped);
            }
            else
            {
                // This branch also runs when args is some other type, not only when it is null.
                ReportError(new ArgumentNullException(nameof(args)), QuaveroRes.GeneralError);
            }
        }

        /// <summary>
        /// Reloads each grouped entry's profile from the repository and loads its City when
        /// missing. Because entries change in place, one GroupedMedia notification is raised at the
        /// end so bindings read them again.
        /// </summary>
        public async Task GetUserProfile()
        {
            foreach (var media in GroupedMedia)
            {
                media.UserProfile = await _userProfileRepository.Get(media.UserProfileId);
                if (media.UserProfile.City == null)
                {
                    media.UserProfile.City = await _cityRepository.Get(media.UserProfile.CityId);
                }
            }
            OnPropertyChanged(nameof(GroupedMedia));
        }

        public override void OnAppearing()
        {
            // From here on, SelectedMedia accepts values from the view again.
            _isNotLoaded = false;

            base.OnAppearing();
        }

        private void InvokeMenuCommand(string selectedMenuItem, MediaViewModel selectedViewModel)
        {
            // Runs a mapped command only when a profile is loaded and the item text is non-blank
            // and present in the mapping. A mapped null command is skipped.
            if (CurrentUser?.Profile != null && !string.IsNullOrWhiteSpace(selectedMenuItem) && _tapCommandsMapping.ContainsKey(selectedMenuItem))
            {
                _tapCommandsMapping[selectedMenuItem]?.Execute(selectedViewModel);
            }
        }



        /// <summary>
        /// These two notifications rerun Join or Invite. The command queries the user's groups
        /// again, so a group created since the last run changes the branch taken. Every other
        /// notification goes to the base class.
        /// </summary>
        public override void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            switch (notificationType)
            {
                case ViewModelNotificationType.JoinGroupCreated:
                    Join.Execute(null);

                    break;

                case ViewModelNotificationType.InviteGroupCreated:

                    Invite.Execute(null);

                    break;

                default:
                    base.OnNavigationServiceNotification(sender, notificationType, args);

                    break;
            }
        }
    }
}
