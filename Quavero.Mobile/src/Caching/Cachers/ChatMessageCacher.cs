using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.Caching.Cachers
{
    public class ChatMessageCacher : IDataCacher
    {
        private readonly IChatMessageRepository chatMessageRepository;
        private readonly INavigationService navigationService;

        public ChatMessageCacher(IChatMessageRepository chatMessageRepository, INavigationService navigationService)
        {
            this.chatMessageRepository = chatMessageRepository;
            this.navigationService = navigationService;
        }

        /// <summary>
        /// Lowest Order shown, so in CacheData chat messages sync before the other cachers.
        /// </summary>
        public int Order => 1;

        /// <summary>
        /// Syncs all of the current user's messages first. Each listed view model is then told to
        /// reload from the local store.
        /// </summary>
        public async Task Cache()
        {
            await chatMessageRepository.SyncChatMessagesForCurrentUser();
            navigationService.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            navigationService.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            navigationService.NotifyViewModel<ContactsListViewModel>(this, ViewModelNotificationType.LocalRefresh);
            navigationService.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            navigationService.NotifyViewModel<OfferChatViewModel>(this, ViewModelNotificationType.LocalRefresh);
            navigationService.NotifyViewModel<GroupChatViewModel>(this, ViewModelNotificationType.LocalRefresh);
            navigationService.NotifyViewModel<ContactChatViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }

        /// <summary>
        /// Syncs one room only and sends no view model notifications.
        /// </summary>
        public async Task Cache(string chatRoomId)
        {
            await chatMessageRepository.SyncChatMessagesForChatRoom(chatRoomId);
        }

    }
}
