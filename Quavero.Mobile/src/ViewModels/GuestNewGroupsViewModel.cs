using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quavero.Mobile.ViewModels
{
    public class GuestNewGroupsViewModel : NewGroupsViewModel
    {
        public GuestNewGroupsViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService,
            IGroupInvitationRepository groupInvitationRepository, IClubListingRepository clubListingRepository,
            IClubRepository clubRepository, ISeenGroupsProcessor seenGroupsProcessor,
            IUserProfileRepository userProfileRepository, IDateTimeResolver dateTimeResolver) : base(groupRepository,
            app, dialogsService, navigationService, insightsService, groupInvitationRepository, clubListingRepository,
            clubRepository, seenGroupsProcessor, userProfileRepository, dateTimeResolver)
        {
            AdditionalParameters["requestSeenGroups"] = bool.TrueString;
            ToolbarItems.Clear();
        }

        /// <summary>
        /// The city id is part of the key, so each city gets its own query id, distinct from the
        /// SeenGroups prefix.
        /// </summary>
        protected override string QueryId => $"GuestSeenGroups{CurrentCity.Id}";

        public override IMobileServiceTableQuery<Group> Query
        {
            get
            {
                // Groups whose party date is before this cutoff are dropped. GetGroups uses the
                // same -4 offset, so keep both in step.
                var cutoffTime = _dateTimeResolver.GetToday(-4);

                // This filter must keep every group either branch of GetGroups can return: men
                // need WaitingForMoreMembers, women need TableBooking.
                return Repository.GetLocalTableQuery()
                    .Where(group =>
                        group.CityId == CurrentCity.Id && 
                        group.PartyDate >= cutoffTime &&
                        (group.GroupStatus == GroupStatus.WaitingForMoreMembers ||
                        group.BookingType == BookingType.TableBooking));
            }
        }

        public string ShowAlsoHeader
        {
            get
            {
                // Reading this header also switches its label on.
                ShowAlsoHeaderLabel = true;

                if (App.CurrentUser.Profile.Gender == Gender.Male)
                {
                    return QuaveroRes.AlsoHeaderMale;
                }
                else
                {
                    return QuaveroRes.AlsoHeaderFemale;
                }
            }
        }

        protected override IList<Group> GetGroups()
        {
            var cutoffTime = _dateTimeResolver.GetToday(-4);

            // Groups that already hold an invitation to the current user are left out.
            var newGroups = Items.Where(group => group.CityId == CurrentCity.Id &&
                                                 group.PartyDate >= cutoffTime &&
                                                 group.IsPublicTableBooking &&
                                                 group.Invitations.All(x => x.ToId != CurrentUser.Id));

            if (App.CurrentUser.Profile.Gender == Gender.Male)
            {
                // Every invitation needs its ToProfile loaded here, and the other branch needs the
                // admin's Profile.
                newGroups = newGroups.Where(x => x.BookingType == BookingType.NoTableBooking &&
                                                 x.GroupStatus == GroupStatus.WaitingForMoreMembers &&
                                                 x.Invitations.All(y => y.ToProfile.Gender != Gender.Male));
            }
            else
            {
                newGroups = newGroups
                    .Where(x => x.BookingType == BookingType.TableBooking && x.Admin.Profile.Gender == Gender.Male);
            }

            // newGroups is deferred: ForEach and ToList each rerun the filters, and ForEach
            // replaces Invitations on the Group objects shared with Items.
            newGroups.ForEach(group =>
            {
                // Ordering by a bool descending puts the admin's invitation first, and the stable
                // sort keeps the rest in their order.
                group.Invitations = group.Invitations
                    .OrderByDescending(invitaion => invitaion.ToProfileId == group.AdminId).ToObservableCollection();
            });

            return newGroups.ToList();
        }

        public override ICommand ShowGroup => new RelayCommandWithArgs<NewGroupItemViewModel>(
            async (newGroupItemViewModel) =>
            {
                if (newGroupItemViewModel.InvitationsMedias.Count > 0)
                {
                    newGroupItemViewModel.OpenGallery.Execute(newGroupItemViewModel.InvitationsMedias.First());
                }
            }, this, null);
  }
}
