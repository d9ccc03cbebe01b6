using System;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Telerik.XamarinForms.Input;
using Quavero.Mobile.Caching;
using System.Net.Http;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Read-only history of an offer's chat, drawn from the local store for one room.
    /// </summary>
    public class HistoryOfferChatViewModel : OfferChatViewModel
    {
        public HistoryOfferChatViewModel(IMobileServiceClient mobileClient, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IChatService chatService, IMediaPickerService mediaPickerService, IGroupRepository groupRepository, IEventRepository eventRepository, IOfferRepository offerReposiory, IQuaveroApiService quaveroApiService, IChatMessageRepository chatMessageRepository, ICacheService cacheService, IClubRepository clubRepository, IUserRepository userRepository,
                IUserProfileRepository userProfileRepository, IPhoneService phoneService) 
                : base(mobileClient, app, dialogsService, navigationService, insightsService, chatService, mediaPickerService, groupRepository, eventRepository, offerReposiory, quaveroApiService, chatMessageRepository, cacheService, clubRepository, userRepository, userProfileRepository, phoneService)
        {
        }

        /// <summary>
        /// Uses the same room id as the Query filter, so both point at one chat.
        /// </summary>
        protected override string QueryId 
        {
            get {
                return GetRoomId();
            }
        }

        public override IMobileServiceTableQuery<ChatMessage> Query 
        {
            get {
				// Null until an offer is set, so nothing is queried before Init supplies one.
				if (Offer == null)
					return null;
                var id = GetRoomId();
				return Repository.GetLocalTableQuery ().Where (x => x.ChatRoomId == id);
            }
        }

        public override async Task RefreshRemoteData()
        {
            // Sync must finish first so the local read below includes messages just pulled from
            // the server.
            await SyncLocalData(Cts.Token);
			await RefreshLocalData ();
        }

        /// <summary>
        /// Overrides the base closing step with nothing, so no closing work runs for this view.
        /// </summary>
        public override async void OnClosing()
        {
            
        }
    }    
}
