using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Res;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Invites people to a group from one of the contact pickers: friends on the app, phone
    /// contacts, or boys and girls without the app. Each one picked gets an invitation; the
    /// people not on the app get a profile of their own first.
    /// </summary>
    public class GroupInvitationService : IGroupInvitationService
    {
        private readonly IApp _app;
        private readonly INavigationService _navigationService;
        private readonly IDialogsService _dialogsService;
        private readonly IGroupRepository _groupRepository;
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private readonly IUserProfileRepository _userProfileRepository;
        private IList<GroupInvitation> _originalInvitations = new List<GroupInvitation>();

        public GroupInvitationService(IApp app, INavigationService navigationService, IDialogsService dialogsService, IGroupRepository groupRepository,
            IGroupInvitationRepository groupInvitationRepository, IUserProfileRepository userProfileRepository)
        {
            _app = app;
            _navigationService = navigationService;
            _dialogsService = dialogsService;
            _groupRepository = groupRepository;
            _groupInvitationRepository = groupInvitationRepository;
            _userProfileRepository = userProfileRepository;
        }

        public bool IsInviteFriendsMenuDisplayed { get; set; }

        public async Task<MultipleSelectionResult<GroupInvitation>> InviteGuests(Group group, bool uploadAnonymousPictures = true)
        {
            var items = new[] { QuaveroRes.InviteFromAppContacts, QuaveroRes.GroupWizardInviteFromPhoneContacts, QuaveroRes.InviteAnonymousGuests };
            IsInviteFriendsMenuDisplayed = true;
            var choice = await _dialogsService.ActionMenu(QuaveroRes.AddFriends, QuaveroRes.Cancel, null, items);
            IsInviteFriendsMenuDisplayed = false;

            if (choice == items[0])
                return await AddAppContacts(group);
            if (choice == items[1])
                return await AddPhoneContacts(group, uploadAnonymousPictures);
            if (choice == items[2])
                return await AddAnonymousContacts(group);
            return new MultipleSelectionResult<GroupInvitation>();
        }

        public async Task<MultipleSelectionResult<GroupInvitation>> AddAppContacts(Group group)
        {
            var selection = await _navigationService.NavigateToMultiSelection<ViewModels.SelectMultipleAppContactsViewModel, Friendship>(new MultipleSelectionOptions<Friendship>
            {
                AdditionalParam = group,
                ItemsToExclude = Invitations(group).Select(invitation => new Friendship
                {
                    FriendUserId = invitation.ToId,
                    Friend = new User { Id = invitation.ToId, Profile = invitation.ToProfile }
                }).ToList()
            });
            if (selection.Status != MultipleSelectionResultStatus.Done)
                return new MultipleSelectionResult<GroupInvitation>();

            return await Invite(group, selection.SelectedItems.Select(friendship => NewInvitation(group, friendship.Friend.Profile, friendship.FriendUserId)).ToList());
        }

        /// <summary>
        /// A phone contact who is on the app (same number) is invited as that user; the others get
        /// a profile made from the contact.
        /// </summary>
        public async Task<MultipleSelectionResult<GroupInvitation>> AddPhoneContacts(Group group, bool uploadPhoneContactsPictures)
        {
            var selection = await _navigationService.NavigateToMultiSelection<ViewModels.SelectMultiplePhoneContactsViewModel, PhoneContactFriendship>(new MultipleSelectionOptions<PhoneContactFriendship>
            {
                AdditionalParam = group
            });
            if (selection.Status != MultipleSelectionResultStatus.Done)
                return new MultipleSelectionResult<GroupInvitation>();

            var invitations = new List<GroupInvitation>();
            foreach (var contact in selection.SelectedItems.Where(x => x.Friend?.Profile != null))
            {
                var profile = string.IsNullOrEmpty(contact.Friend.Profile.PhoneNumber)
                    ? null
                    : await _userProfileRepository.GetUserProfileByPhoneNumber(contact.Friend.Profile.PhoneNumber, true);
                if (profile != null && Invitations(group).Any(invitation => invitation.ToProfileId == profile.Id))
                    continue;

                var isAppUser = profile != null && profile.ProfileType != UserProfileType.Public;
                if (profile == null)
                {
                    profile = contact.Friend.Profile;
                    profile.ProfileType = UserProfileType.Public;
                    await _userProfileRepository.InsertAsync(profile, true);
                }
                invitations.Add(NewInvitation(group, profile, isAppUser ? profile.Id : null));
            }
            return await Invite(group, invitations);
        }

        /// <summary>
        /// The boys and girls without the app already invited come back in the picker; the ones
        /// added there are invited.
        /// </summary>
        public async Task<MultipleSelectionResult<GroupInvitation>> AddAnonymousContacts(Group group)
        {
            var anonymous = Invitations(group).Where(invitation => invitation.ToProfile?.ProfileType == UserProfileType.Invited).ToList();
            var selection = await _navigationService.NavigateToMultiSelection<ViewModels.SelectMultipleAnonymousViewModel, Friendship>(new MultipleSelectionOptions<Friendship>
            {
                AdditionalParam = group,
                InitialSelection = anonymous.Select(invitation => new Friendship { Friend = new User { Profile = invitation.ToProfile } }).ToList()
            });
            if (selection.Status != MultipleSelectionResultStatus.Done)
                return new MultipleSelectionResult<GroupInvitation>();

            var invitations = new List<GroupInvitation>();
            foreach (var profile in selection.SelectedItems.Select(friendship => friendship.Friend.Profile).Where(profile => anonymous.All(invitation => invitation.ToProfileId != profile.Id)))
            {
                if (await _userProfileRepository.Get(profile.Id, false) == null)
                    await _userProfileRepository.InsertAsync(profile, true);
                invitations.Add(NewInvitation(group, profile, null));
            }
            return await Invite(group, invitations);
        }

        public void SetOriginalInvitations(IList<GroupInvitation> invitations)
        {
            _originalInvitations = invitations ?? new List<GroupInvitation>();
        }

        private IEnumerable<GroupInvitation> Invitations(Group group)
        {
            return (group.Invitations != null && group.Invitations.Any() ? group.Invitations : _originalInvitations).Where(invitation => !invitation.Deleted);
        }

        /// <summary>
        /// App users are asked whether they come; the people the organiser adds without the app
        /// are coming.
        /// </summary>
        private GroupInvitation NewInvitation(Group group, UserProfile profile, string userId)
        {
            return new GroupInvitation
            {
                GroupId = group.Id,
                FromId = _app.CurrentUser.Id,
                From = _app.CurrentUser,
                ToId = userId,
                ToProfileId = profile.Id,
                ToProfile = profile,
                Status = userId == null ? GroupInvitationStatus.Going : GroupInvitationStatus.Invited
            };
        }

        private async Task<MultipleSelectionResult<GroupInvitation>> Invite(Group group, IList<GroupInvitation> invitations)
        {
            foreach (var invitation in invitations)
            {
                await _groupInvitationRepository.InsertAsync(invitation, false);
                group.Invitations.Add(invitation);
            }
            await _groupRepository.UpsertToCache(group);
            await _groupInvitationRepository.PushAsync();

            return new MultipleSelectionResult<GroupInvitation>
            {
                Status = MultipleSelectionResultStatus.Done,
                SelectedItems = invitations
            };
        }
    }
}
