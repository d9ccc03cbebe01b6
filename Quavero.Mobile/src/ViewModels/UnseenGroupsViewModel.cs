using System.Collections.Generic;
using System.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The promoter's tab of new groups in the city: the groups he has neither seen nor made an
    /// offer to. The pull sends the seen ids, so the backend leaves the seen groups out.
    /// </summary>
    public class UnseenGroupsViewModel : NewGroupsViewModel
    {
        public UnseenGroupsViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IGroupInvitationRepository groupInvitationRepository, IClubListingRepository clubListingRepository, IClubRepository clubRepository, ISeenGroupsProcessor seenGroupsProcessor, IUserProfileRepository userProfileRepository, IDateTimeResolver dateTimeResolver) :
            base(groupRepository, app, dialogsService, navigationService, insightsService, groupInvitationRepository, clubListingRepository, clubRepository, seenGroupsProcessor, userProfileRepository, dateTimeResolver)
        {
            Title = QuaveroRes.UnseenGroupsTabTitle;
            Icon = "unseen.png";
            AdditionalParameters["seenGroupsIds"] = string.Join(",", _seenGroupsProcessor.GetSeenGroupsIds());
        }

        protected override string QueryId => $"UnseenGroups{CurrentCity.Id}";

        protected override IList<Group> GetGroups()
        {
            var cutoffTime = _dateTimeResolver.GetToday(-4);
            var seenGroupsIds = _seenGroupsProcessor.GetSeenGroupsIds();
            HasSeenGroups = seenGroupsIds.Any();

            // The complement of the seen tab: not seen, and no offer from the current user.
            return Items.Where(group => group.CityId == CurrentCity.Id &&
                                        group.PartyDate >= cutoffTime &&
                                        group.GroupStatus == GroupStatus.WaitingForMoreMembers &&
                                        !seenGroupsIds.Contains(group.Id) &&
                                        (group.Offers == null || group.Offers.All(y => y.PromoterId != CurrentUser.Id))).ToList();
        }

        /// <summary>
        /// UpdateGroupOffers names a group the promoter has just made or deleted an offer for: it
        /// moves between this tab and the seen tab.
        /// </summary>
        public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            base.OnNavigationServiceNotification(sender, notificationType, args);

            if (notificationType == ViewModelNotificationType.UpdateGroupOffers)
            {
                await RefreshLocalData();
                Navigation.NotifyViewModel<SeenGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            }
        }
    }
}
