using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using System.Threading;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    public class SeenGroupsViewModel : NewGroupsViewModel
    {
        public SeenGroupsViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IGroupInvitationRepository groupInvitationRepository, IClubListingRepository clubListingRepository, IClubRepository clubRepository, ISeenGroupsProcessor seenGroupsProcessor, IUserProfileRepository userProfileRepository, IDateTimeResolver dateTimeResolver) :
            base(groupRepository, app, dialogsService, navigationService, insightsService, groupInvitationRepository, clubListingRepository, clubRepository, seenGroupsProcessor, userProfileRepository, dateTimeResolver)
        {
            Title = QuaveroRes.SeenGroupsTabTitle;
            Icon = "seen.png";
            AdditionalParameters["requestSeenGroups"] = bool.TrueString;
        }

        /// <summary>
        /// The prefix differs from GuestSeenGroups, so the two lists never share a query id.
        /// </summary>
        protected override string QueryId => $"SeenGroups{CurrentCity.Id}";

        protected override IList<Group> GetGroups()
        {
            var cutoffTime = _dateTimeResolver.GetToday(-4);

            // Read once per call rather than once per group.
            var seenGroupsIds = _seenGroupsProcessor.GetSeenGroupsIds();

            // A group counts here when its id is in the seen list or the current user has made an
            // offer on it. Offers can be null.
            var seenGroups = Items.Where(group => group.CityId == CurrentCity.Id &&
                                                  group.PartyDate >= cutoffTime &&
                                                  group.GroupStatus == GroupStatus.WaitingForMoreMembers &&
                                                  (seenGroupsIds.Contains(group.Id) ||
                                                      (
                                                          group.Offers != null &&
                                                          group.Offers.Any(y => y.PromoterId == CurrentUser.Id))
                                                  )).ToList();
            return seenGroups;
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await base.ProcessDataAsync(cancellationToken);
            // Set after the base call, so any value that call assigned is overridden.
            IsSetClubbingCityVisible = false;
        }

        public override string EmptyMessage => QuaveroRes.SeenGroupsEmptyMessage;
    }
}
