using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The guest's upcoming groups in the current city (organised or invited to), each with its
    /// club and the count of chat messages not read yet.
    /// </summary>
    public class MyGroupsViewModel : ListViewModel<Group>, ICanCreateGroup
    {
        private readonly IGroupCreator _groupCreator;
        private readonly IDateTimeResolver _dateTimeResolver;
        private readonly IClubRepository _clubRepository;
        private readonly IChatMessageRepository _chatMessageRepository;
        private ObservableCollection<Group> _groups;

        public MyGroupsViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IGroupCreator groupCreator, IDateTimeResolver dateTimeResolver, IClubRepository clubRepository, IChatMessageRepository chatMessageRepository)
            : base(groupRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupCreator = groupCreator;
            _dateTimeResolver = dateTimeResolver;
            _clubRepository = clubRepository;
            _chatMessageRepository = chatMessageRepository;
            Title = QuaveroRes.MyGroupsTabTitle;
            Icon = "MyGroups.png";
            Groups = new ObservableCollection<Group>();
        }

        public ObservableCollection<Group> Groups
        {
            get { return _groups; }
            set
            {
                if (Equals(_groups, value))
                    return;

                _groups = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The empty view has its own "new group" button, so the floating one shows only over a list.
        /// </summary>
        public bool ShouldShowFloatingButton => HasItems;

        /// <summary>
        /// The same query id the client purges on logout and city change.
        /// </summary>
        protected override string QueryId => $"MyGroups-{CurrentCity?.Id}";

        public override IMobileServiceTableQuery<Group> Query
        {
            get
            {
                if (CurrentCity == null)
                    return null;

                var cityId = CurrentCity.Id;
                var cutoffTime = _dateTimeResolver.GetToday(-4);
                return base.Query.Where(group => group.CityId == cityId && group.PartyDate >= cutoffTime);
            }
        }

        public ICommand NewGroup => new RelayCommandAsync(async () =>
        {
            await _groupCreator.CreateNewGroup();
        }, this);

        protected override Task ItemTappedAsync(Group item)
        {
            return Navigation.NavigateToAsync<GroupDetailsViewModel>(item);
        }

        public override async Task RefreshRemoteData()
        {
            await _chatMessageRepository.SyncChatMessagesForCurrentUser();
            await SyncLocalData(Cts.Token);
            if (Items != null)
                await ((IGroupRepository)Repository).CacheChildrenItems(Items);
            await RefreshLocalData();
        }

        /// <summary>
        /// The local table also holds other people's groups (read for other lists), so only the
        /// groups the user organises or is invited to are kept.
        /// </summary>
        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var userId = CurrentUser?.Id;
            var myGroups = (Items?.ToList() ?? Enumerable.Empty<Group>())
                .Where(group => !group.Deleted && (group.AdminId == userId || group.Invitations.Any(invitation => invitation.ToId == userId && !invitation.Deleted
                    && invitation.Status != GroupInvitationStatus.DeclinedByInvitedProfile && invitation.Status != GroupInvitationStatus.Cancelled)))
                .OrderBy(group => group.PartyDate)
                .ToList();

            foreach (var group in myGroups)
            {
                var club = group.AcceptedOffer?.Club
                    ?? await _clubRepository.Get(group.AcceptedOffer?.ClubId)
                    ?? group.CurrentRequestedListing.FirstOrDefault(request => request.ClubListing?.Location != null)?.ClubListing.Location;
                group.ClubName = club?.Name;
                group.MainPicture = club?.MainPicture;
                group.CountNewMessages = await CountNewGroupMessages(group, userId);
            }

            Groups = myGroups.ToObservableCollection();
            HasItems = Groups.Any();
            OnPropertyChanged(nameof(ShouldShowFloatingButton));
        }

        /// <summary>
        /// Messages of the group chat written by others since the user last opened it.
        /// </summary>
        private async Task<int> CountNewGroupMessages(Group group, string userId)
        {
            var lastCheck = group.Invitations.FirstOrDefault(invitation => invitation.ToId == userId)?.LastChatCheck ?? default(System.DateTimeOffset);
            var messages = await _chatMessageRepository.GetAll(message => message.ChatRoomId == group.Id && message.FromUserId != userId, false);
            return messages.Count(message => (message.MessageDate ?? message.CreatedAt) > lastCheck);
        }
    }
}
