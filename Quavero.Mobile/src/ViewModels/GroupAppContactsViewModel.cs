using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The user's friends on the app, ticked to invite them. People already invited from the
    /// phone's contacts are not listed.
    /// </summary>
    public class GroupAppContactsViewModel : GroupWizardViewModel
    {
        public GroupAppContactsViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, SelectMultipleAppContactsViewModel selectMultipleAppContactsViewModel)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            SelectMultipleAppContactsViewModel = selectMultipleAppContactsViewModel;
        }

        public SelectMultipleAppContactsViewModel SelectMultipleAppContactsViewModel { get; }

        /// <summary>
        /// The invitations this page made, not stored yet.
        /// </summary>
        private IEnumerable<GroupInvitation> AppContactInvitations => Friends.Where(x => x.ToId != null && x.Id == null);

        public override void Init(object args)
        {
            base.Init(args);
            // Unsaved invitations made here start ticked. Entries that already have an Id are
            // hidden, so they cannot be picked again.
            SelectMultipleAppContactsViewModel.Init(new MultipleSelectionOptions<Friendship>
            {
                AdditionalParam = Model,
                InitialSelection = AppContactInvitations.Select(ToFriendship).ToList(),
                ItemsToExclude = Friends.Where(x => x.Id != null).Select(ToFriendship).ToList()
            });
        }

        public override async void OnStart()
        {
            base.OnStart();
            // The friend list loads after Init, so the initial selection and exclusions are
            // already in place.
            await SelectMultipleAppContactsViewModel.RefreshAsync();
        }

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            SelectMultipleAppContactsViewModel.UpdateSelectedItems();
            // Earlier unsaved app invitations are removed and rebuilt from the current ticks.
            // Unticking therefore drops a person, and going back and forth adds no duplicates.
            // ToList fixes the set before anything is removed.
            foreach (var invitation in AppContactInvitations.ToList())
                Model.Invitations.Remove(invitation);

            foreach (var friendship in SelectMultipleAppContactsViewModel.SelectedItems)
            {
                // New invitations have a ToId and no Id, which is the shape AppContactInvitations
                // looks for next time.
                Model.Invitations.Add(new GroupInvitation
                {
                    GroupId = Model.Id,
                    FromId = CurrentUser.Id,
                    From = CurrentUser,
                    ToId = friendship.FriendUserId,
                    ToProfileId = friendship.Friend.Profile.Id,
                    ToProfile = friendship.Friend.Profile,
                    Status = GroupInvitationStatus.Invited
                });
            }

            await NavigateToConfirmationPage();
        }, this);

        /// <summary>
        /// Only FriendUserId and a User holding the id and profile are filled; every other
        /// Friendship member stays at its default.
        /// </summary>
        private static Friendship ToFriendship(GroupInvitation invitation)
        {
            return new Friendship
            {
                FriendUserId = invitation.ToId,
                Friend = new User { Id = invitation.ToId, Profile = invitation.ToProfile }
            };
        }
    }
}
