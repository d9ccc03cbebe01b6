using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// This ViewModel is used to select ages while creating a new group
    /// </summary>
    public class SelectAgeAnonymousViewModel : MultiSelectionViewModel<Friendship>
    {
        /// <summary>
        /// Collects ages for friends without accounts. It is the last step after the photo page.
        /// </summary>
        private MultipleSelectionOptions<Friendship> multipleSelectionOptions;
        private CustomObservableCollection<Friendship> _friendsInvitations;

        public SelectAgeAnonymousViewModel(IRepository<Friendship> repository,
            IApp app,
            IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService) : base(repository, app, dialogsService, navigationService, insightsService)
        {
            // Nothing is fetched: Query matches no rows, and the list comes from InitialSelection
            // in Init.
            RefreshOnStartup = false;
        }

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

        public override IMobileServiceTableQuery<Friendship> Query =>
            base.Query.Where(x => false);

        public ICommand DoneCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    if (FriendsInvitations == null && FriendsInvitations.Count == 0)
                        return;

                    // The checks run in order: missing age, under 18, over 90. Only the first
                    // failure is shown. Ages 18 and 90 are accepted.
                    var invitationsWithoutAge = FriendsInvitations.Any(x => !x.Friend.Profile.Age.HasValue);
                    var invitationsBelow18 = FriendsInvitations.Any(x => x.Friend.Profile.Age.HasValue && x.Friend.Profile.Age.Value < 18);
                    var invitationsAbove90 = FriendsInvitations.Any(x => x.Friend.Profile.Age.HasValue && x.Friend.Profile.Age.Value > 90);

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

                    // The result set by the photo page is what gets completed or popped here.
                    Finish();
                    if (PopAfterSelection)
                        await Navigation.PopAsync();
                    else
                        MultiSelectionTask.TrySetResult(MultiSelectionResult);
                }, this);
            }
        }

        public override void Init(object args)
        {
            base.Init(args);

            multipleSelectionOptions = args as MultipleSelectionOptions<Friendship>;

            // Only friends with no age are listed. Friends whose profile already has an age pass
            // through without being checked.
            var initialInvitations = multipleSelectionOptions.InitialSelection.ToList().FindAll(x => !x.Friend.Profile.Age.HasValue);
            FriendsInvitations = new CustomObservableCollection<Friendship>(initialInvitations);

            ToolbarItems.Clear();
            ToolbarItems.Add(
                new ToolbarItem
                {
                    Text = QuaveroRes.Done,
                    Command = DoneCommand
                });
        }
    }
}
