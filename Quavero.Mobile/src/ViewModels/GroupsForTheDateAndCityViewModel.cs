using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The other groups going out on the same night in the same city as the organiser's VIP
    /// table group, those that accepted an offer apart from those still looking. A group opens on
    /// the invitation to join the table. Opened with the organiser's group.
    /// </summary>
    public class GroupsForTheDateAndCityViewModel : GroupedListViewModel<Group, bool>
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IChatMessageRepository _chatMessageRepository;
        private Group _tableGroup;

        public GroupsForTheDateAndCityViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IChatMessageRepository chatMessageRepository)
            : base(groupRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupRepository = groupRepository;
            _chatMessageRepository = chatMessageRepository;
            AdditionalParameters["requestAllGroups"] = bool.TrueString;
        }

        public override void Init(object args)
        {
            base.Init(args);
            _tableGroup = args as Group;
            Title = _tableGroup?.PartyDate.ToString("dddd d MMMM");
        }

        /// <summary>
        /// Null until Init receives a Group, so nothing is queried before the organiser's group is
        /// known.
        /// </summary>
        public override IMobileServiceTableQuery<Group> Query =>
            _tableGroup == null ? null : base.Query.Where(_groupRepository.GetGroupsForTheDateAndCityQuery(_tableGroup.CityId, _tableGroup.PartyDate, null));

        public override Func<Group, bool> GroupingExpression => group => group.HasAcceptedOffer;

        /// <summary>
        /// The query returns every group that night in the city, the organiser's own included, so
        /// it is taken out here. Groups with an accepted offer come first, newest first within each
        /// part.
        /// </summary>
        public override Func<MobileServiceCollection<Group, Group>, IOrderedEnumerable<Group>> Sorting =>
            items => items.Where(group => group.Id != _tableGroup.Id)
                .OrderByDescending(group => group.HasAcceptedOffer)
                .ThenByDescending(group => group.CreatedAt);

        protected override Task ItemTappedAsync(Group item)
        {
            return Navigation.NavigateToAsync<InviteToTableGroupViewModel>(new DetailsOptions<Group, Group>
            {
                Entity = item,
                RelatedEntity = _tableGroup
            });
        }

        /// <summary>
        /// Each group's new messages in the chat of the invitation to the table.
        /// </summary>
        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (Items != null)
            {
                var userId = CurrentUser?.Id;
                // Iterates over a snapshot, because Items may change during the awaits below.
                foreach (var group in Items.ToList())
                {
                    // Only this user's live join-VIP-table invitation counts. A group without one
                    // keeps its previous count.
                    var offer = group.Offers.FirstOrDefault(x => !x.Deleted && x.IsJoinVIPTableBooking && x.PromoterId == userId);
                    if (offer == null)
                        continue;

                    // The user's own messages are never counted as new.
                    var messages = await _chatMessageRepository.GetAll(message => message.ChatRoomId == offer.Id && message.FromUserId != userId, false);
                    // MessageDate wins over CreatedAt when set. Example: a message dated 22:10
                    // against a last check at 22:00 counts as new.
                    group.CountPromoterNewMessages = messages.Count(message => (message.MessageDate ?? message.CreatedAt) > group.LastPromoterChatCheck);
                }
            }

            await base.ProcessDataAsync(cancellationToken);
            // Runs after the base call so that it reads the rebuilt GroupedItems.
            HasItems = GroupedItems != null && GroupedItems.Any();
        }
    }
}
