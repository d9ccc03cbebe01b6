using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// This ViewModel is used to select ages while creating a new group
    /// </summary>
    public class GroupFriendsAgeViewModel : GroupWizardViewModel
    {
        //Create our own collection here so we don't trigger anything until we're done with the editing
        private CustomObservableCollection<GroupInvitation> _friendsInvitations;

        /// <summary>
        /// Used during group creation to collect ages for invited friends.
        /// </summary>
        public GroupFriendsAgeViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IMediaUploaderService mediaUploaderService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository, 
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository) : base(repository, app, dialogsService, navigationService, 
                insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

        public CustomObservableCollection<GroupInvitation> FriendsInvitations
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

        public override void Init(object args)
        {
            base.Init(args);

            // Only invitations whose profile has no age are listed. Ages already known are not
            // asked for or checked again.
            FriendsInvitations = new CustomObservableCollection<GroupInvitation>(Model?.Invitations?.Where(x => !x.ToProfile.Age.HasValue));

            ToolbarItems.Clear();
            ToolbarItems.Add(
                new ToolbarItem
                {
                    Text = QuaveroRes.Next,
                    Command = NextCommand
                });
        }

        public ICommand NextCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    if (FriendsInvitations == null && FriendsInvitations.Count == 0)
                        return;

                    // The checks run in a fixed order: missing age, under 18, over 90. The first
                    // one that fails shows its alert and stops the command, so the user sees one
                    // message at a time. Ages of exactly 18 and 90 pass.
                    var invitationsWithoutAge = FriendsInvitations.Any(x => !x.ToProfile.Age.HasValue);
                    var invitationsBelow18 = FriendsInvitations.Any(x => x.ToProfile.Age.HasValue && x.ToProfile.Age.Value < 18);
                    var invitationsAbove90 = FriendsInvitations.Any(x => x.ToProfile.Age.HasValue && x.ToProfile.Age.Value > 90);

                    if (invitationsWithoutAge)
                    {
                        await Dialogs.AlertAsync(QuaveroRes.GroupFriendsAgeEmptyMessage);
                        return;
                    }

                    if (invitationsBelow18)
                    {
                        await Dialogs.AlertAsync(QuaveroRes.GroupFriendsAgeInvalidMessage);
                        return;
                    }

                    if (invitationsAbove90)
                    {
                        await Dialogs.AlertAsync(QuaveroRes.GroupFriendsAgeBitTooOld);
                        return;
                    }

                    // This is reached only when every listed friend has an age from 18 to 90.
                    await NavigateToWarningOrPayPage();
                }, this);
            }
        }
    }
}
