using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Pages.Common;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A step of the group wizard. Every step gets the same new group as its init argument and
    /// fills part of it; the group is stored only at the end (Save on the warning page, or paying
    /// for the table). The Navigate methods choose the next step from what the group still lacks.
    /// </summary>
    public abstract class GroupWizardViewModel : DetailsViewModel<Group>
    {
        protected readonly IClubRequestRepository ClubRequestRepository;
        protected readonly IGroupInvitationRepository GroupInvitationsRepository;
        protected readonly IDeviceInfoService DeviceInfoService;
        protected readonly IOfferRepository OfferRepository;

        protected GroupWizardViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService)
        {
            ClubRequestRepository = clubRequestRepository;
            GroupInvitationsRepository = groupInvitationsRepository;
            DeviceInfoService = deviceInfoService;
            OfferRepository = offerRepository;
            // The group is not stored until the end, so there is nothing to reload.
            RefreshOnStart = false;
            Title = QuaveroRes.NewGroup;
        }

        /// <summary>
        /// The people invited so far, the organiser left out.
        /// </summary>
        protected IEnumerable<GroupInvitation> Friends => Model.Invitations.Where(x => !x.Deleted && x.ToId != Model.AdminId);

        /// <summary>
        /// GuestList from the wizard or a club night, NoTableBooking from the gallery's join flow.
        /// </summary>
        protected bool IsGuestList => Model.BookingType == BookingType.GuestList || Model.BookingType == BookingType.NoTableBooking;

        protected async Task NavigateToWhere()
        {
            await Navigation.NavigateToAsync<GroupWhereViewModel>(Model);
        }

        protected async Task NavigateToTablePrices()
        {
            await Navigation.NavigateToAsync<GroupSelectTableViewModel>(Model);
        }

        protected async Task NavigateToDateOfBirthPage()
        {
            await Navigation.NavigateToAsync<GroupDateOfBirthViewModel>(Model);
        }

        /// <summary>
        /// The head count needs the organiser's gender first.
        /// </summary>
        protected async Task NavigateToConfirmationPage()
        {
            if (Model.Admin.Profile.Gender == Gender.Unknown)
                await Navigation.NavigateToAsync<GroupGenderViewModel>(Model);
            else
                await Navigation.NavigateToAsync<GroupConfirmationViewModel>(Model);
        }

        /// <summary>
        /// A guest list of girls only chooses between a VIP package and going without offers.
        /// </summary>
        protected async Task NavigateFromConfirmationPage()
        {
            var people = Friends.Select(x => x.ToProfile).Concat(new[] { Model.Admin.Profile });
            if (Model.BookingType == BookingType.GuestList && people.All(x => x.Gender == Gender.Female))
                await Navigation.NavigateToAsync<GroupNoBoysViewModel>(Model);
            else
                await NextStep();
        }

        /// <summary>
        /// The organiser's date of birth and photo, then the friends' photos and ages.
        /// </summary>
        protected async Task NextStep()
        {
            if (Model.Admin.Profile.DateOfBirth == null)
                await NavigateToDateOfBirthPage();
            else if (Model.Admin.Profile.CountProfilePictures == 0)
                await Navigation.NavigateToAsync<GroupPhotoViewModel>(Model);
            else
                await NavigateToFriendsPhotosPage();
        }

        /// <summary>
        /// Friends without the app have no photo of their own.
        /// </summary>
        protected async Task NavigateToFriendsPhotosPage()
        {
            if (Friends.Any(x => x.ToId == null && x.IsMissingPhoto))
                await Navigation.NavigateToAsync<GroupFriendsPhotosViewModel>(Model);
            else
                await NavigateToFriendsAgePage();
        }

        protected async Task NavigateToFriendsAgePage()
        {
            if (Friends.Any(x => !x.ToProfile.Age.HasValue))
                await Navigation.NavigateToAsync<GroupFriendsAgeViewModel>(Model);
            else
                await NavigateToWarningOrPayPage();
        }

        /// <summary>
        /// A booked table is paid for, after the contact email and phone number; any other group
        /// goes through the seriousness check.
        /// </summary>
        protected async Task NavigateToWarningOrPayPage()
        {
            if (Model.IsTableBooking)
                await Navigation.NavigateToAsync<GroupEmailViewModel>(Model);
            else
                await Navigation.NavigateToAsync<GroupWarningViewModel>(Model);
        }

        /// <summary>
        /// Shows the calendar from today on; Continue hands the picked day to onPicked.
        /// </summary>
        protected async Task PickDate(Func<DateTimeOffset, Task> onPicked)
        {
            DateTimeOffset? pickedDate = null;
            await Navigation.PushPopupAsync(new PickDatePopupPage(date => pickedDate = date, async () =>
            {
                try
                {
                    await Navigation.PopPopupAsync();
                    if (pickedDate.HasValue)
                        await onPicked(pickedDate.Value);
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            }, async () => await Navigation.PopPopupAsync()));
        }

        /// <summary>
        /// Stores the invitations (the organiser's own first, and the people without the app with
        /// their profiles) and the club requests, then the group, which so holds them with their
        /// ids, and pushes them. Invitations already stored while inviting (phone contacts) are
        /// left as they are.
        /// </summary>
        protected async Task SaveGroup(IUserProfileRepository userProfileRepository)
        {
            if (Model.Invitations.All(x => x.ToId != Model.AdminId))
            {
                Model.Invitations.Insert(0, new GroupInvitation
                {
                    GroupId = Model.Id,
                    FromId = Model.AdminId,
                    From = Model.Admin,
                    ToId = Model.AdminId,
                    ToProfileId = Model.Admin.Profile.Id,
                    ToProfile = Model.Admin.Profile,
                    Status = GroupInvitationStatus.Going
                });
            }

            foreach (var invitation in Model.Invitations.Where(x => !x.Deleted))
            {
                if (invitation.ToId == null)
                {
                    // Ages and genders given in the wizard belong to these profiles.
                    if (invitation.ToProfile.Id == null)
                        await userProfileRepository.InsertAsync(invitation.ToProfile, false);
                    else
                        await userProfileRepository.UpdateAsync(invitation.ToProfile, false);
                    invitation.ToProfileId = invitation.ToProfile.Id;
                }

                if (invitation.Id == null)
                    await GroupInvitationsRepository.InsertAsync(invitation, false);
            }

            await ClubRequestRepository.SaveLocalGroupClubRequests(Model, Model.RequestedListings);
            await Repository.InsertAsync(Model, false);
            await Repository.PushAsync();

            Navigation.NotifyViewModel<MyGroupsViewModel>(this);
        }

        /// <summary>
        /// Takes the wizard's pages off the stack, the five the helper does not know included.
        /// </summary>
        protected void CloseWizard()
        {
            GroupWizardHelper.ClearGroupNavigation(Navigation);
            Navigation.RemoveFromNavigationStack<GroupGenderViewModel>();
            Navigation.RemoveFromNavigationStack<GroupDateOfBirthViewModel>();
            Navigation.RemoveFromNavigationStack<GroupConfirmationDateViewModel>();
            Navigation.RemoveFromNavigationStack<NoGuestListViewModel>();
            Navigation.RemoveFromNavigationStack<NoTableBookingViewModel>();
        }

        /// <summary>
        /// Closes the wizard on a stored group. A group made to invite or join from a gallery
        /// hands back to the gallery, which goes on with the invitation or the request.
        /// </summary>
        protected void FinishWizard()
        {
            CloseWizard();
            if (Model.BookingType == BookingType.TableBooking)
                Navigation.NotifyViewModel<MediaGallery2DViewModel>(this, ViewModelNotificationType.InviteGroupCreated);
            else if (Model.BookingType == BookingType.NoTableBooking)
                Navigation.NotifyViewModel<MediaGallery2DViewModel>(this, ViewModelNotificationType.JoinGroupCreated);
        }
    }
}
