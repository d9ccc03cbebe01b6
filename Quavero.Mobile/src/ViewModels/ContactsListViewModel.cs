using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The user's friends grouped by user type, each with the number of chat messages from them
    /// not read yet. A promoter opens on the promoter profile, anyone else on the chat.
    /// </summary>
    public class ContactsListViewModel : GroupedListViewModel<Friendship, UserType>, ICanCreateGroup
    {
        private readonly IGroupCreator _groupCreator;
        private readonly IChatMessageRepository _chatMessageRepository;

        public ContactsListViewModel(IFriendshipRepository friendshipRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IGroupCreator groupCreator, IChatMessageRepository chatMessageRepository)
            : base(friendshipRepository, app, dialogsService, navigationService, insightsService)
        {
            _groupCreator = groupCreator;
            _chatMessageRepository = chatMessageRepository;
            Title = QuaveroRes.ContactsTabTitle;
            Icon = "Contacts.png";
        }

        /// <summary>
        /// Groups are made in guest mode only.
        /// </summary>
        public bool ShouldShowFloatingButton => App.AppMode == AppMode.GuestMode;

        public override IMobileServiceTableQuery<Friendship> Query
        {
            get
            {
                var userId = CurrentUser?.Id;
                if (userId == null)
                    return null;

                return base.Query.Where(friendship => friendship.UserId == userId && !friendship.Deleted);
            }
        }

        public override Func<Friendship, UserType> GroupingExpression => friendship => friendship.Friend?.Profile?.UserType ?? UserType.GeneralUser;

        public override Func<MobileServiceCollection<Friendship, Friendship>, IOrderedEnumerable<Friendship>> Sorting =>
            items => items.Where(friendship => friendship.Friend?.Profile != null && !friendship.IsBlocked)
                .OrderBy(friendship => friendship.Friend.Profile.UserType)
                .ThenBy(friendship => friendship.Friend.Profile.FullName);

        public ICommand NewGroup => new RelayCommandAsync(async () =>
        {
            await _groupCreator.CreateNewGroup();
        }, this);

        protected override async Task ItemTappedAsync(Friendship item)
        {
            if (item.Friend?.Profile?.IsPromoter == true)
                await Navigation.NavigateToAsync<PromoterProfileViewModel>(item);
            else
                await Navigation.NavigateToAsync<ContactChatViewModel>(item.Friend);
        }

        public override async Task RefreshRemoteData()
        {
            await _chatMessageRepository.SyncChatMessagesForCurrentUser();
            await base.RefreshRemoteData();
        }

        /// <summary>
        /// The unread count of each friend: the messages they sent since the user last opened
        /// their chat.
        /// </summary>
        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (Items != null)
            {
                foreach (var friendship in Items.ToList())
                {
                    var messages = await _chatMessageRepository.LoadAllMessagesForUser(friendship.FriendUserId, friendship.UserId, friendship.LastChatCheck, false);
                    friendship.CountNewMessages = messages.Count();
                }
            }

            await base.ProcessDataAsync(cancellationToken);
            HasItems = GroupedItems != null && GroupedItems.Any();
        }
    }
}
