using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// A group that accepted the promoter's offer, as the promoter sees it in his event: the deal,
    /// the members and the last lines of the chat with the organiser.
    /// </summary>
    public class EventGroupDetailsViewModel : DetailsViewModel<Group>
    {
        private readonly IOfferRepository _offerRepository;
        private readonly IChatMessageRepository _chatMessageRepository;
        private Offer _offerAccepted;
        private ObservableCollection<ChatMessage> _promoterChatMessages;
        private ObservableCollection<Media> _invitationsMedias;

        public EventGroupDetailsViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IOfferRepository offerRepository,
            IChatMessageRepository chatMessageRepository)
            : base(groupRepository, app, dialogsService, navigationService, insightsService)
        {
            _offerRepository = offerRepository;
            _chatMessageRepository = chatMessageRepository;
            // The collections start empty, not null, so bindings and the gallery check have a list
            // before the first load.
            PromoterChatMessages = new ObservableCollection<ChatMessage>();
            InvitationsMedias = new ObservableCollection<Media>();
        }

        public Offer OfferAccepted
        {
            get { return _offerAccepted; }
            set
            {
                if (Equals(_offerAccepted, value))
                    return;

                _offerAccepted = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ChatMessage> PromoterChatMessages
        {
            get { return _promoterChatMessages; }
            set
            {
                if (Equals(_promoterChatMessages, value))
                    return;

                _promoterChatMessages = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Media> InvitationsMedias
        {
            get { return _invitationsMedias; }
            set
            {
                if (Equals(_invitationsMedias, value))
                    return;

                _invitationsMedias = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both names run the same command.
        /// </summary>
        public ICommand OpenPromoterChat => ChatWithGroupAdmin;

        public ICommand ChatWithGroupAdmin => new RelayCommandAsync(async () =>
        {
            if (OfferAccepted == null)
                return;

            // Without an offer accepted from this promoter, the command does nothing. Otherwise
            // the unread count is cleared locally before the chat opens.
            Model.CountPromoterNewMessages = 0;
            await Navigation.NavigateToAsync<OfferChatViewModel>(OfferAccepted);
        }, this);

        public ICommand OpenGallery => new RelayCommandWithArgsAsync<Media>(async media =>
        {
            if (InvitationsMedias == null || !InvitationsMedias.Any())
                return;

            // One row per member tile, in the tiles' order, so the tapped tile's index selects it.
            var medias = new List<IList<Media>>();
            foreach (var tile in InvitationsMedias)
            {
                var profileMedias = ProfileMediaHelper.GetProfileMedias(tile.UserProfile);
                // This gives a member with no profile media a one-item row instead of an empty
                // one.
                if (!profileMedias.Any())
                    profileMedias.Add(tile);
                medias.Add(profileMedias.ToList());
            }

            await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions
            {
                Group = Model,
                Medias = medias,
                SelectedPosition = InvitationsMedias.IndexOf(media)
            });
        }, this);

        public override async Task<Group> GetRemoteDataAsync()
        {
            var remoteModel = await base.GetRemoteDataAsync();
            // This uses the same filter as ProcessDataAsync. Syncing here, before the model is
            // replaced, lets the chat read there see the new messages.
            var offer = remoteModel?.Offers?.FirstOrDefault(x => x.IsAccepted && !x.Deleted && x.PromoterId == CurrentUser.Id);
            if (offer != null)
                await _chatMessageRepository.SyncChatMessagesForChatRoom(offer.Id);
            return remoteModel;
        }

        public override async Task ProcessDataAsync()
        {
            if (Model == null)
                return;

            // When the model carries no matching offer, the repository is asked. If both give
            // null, the chat lines keep their previous value.
            OfferAccepted = Model.Offers?.FirstOrDefault(x => x.IsAccepted && !x.Deleted && x.PromoterId == CurrentUser.Id)
                            ?? await _offerRepository.GetAcceptedOffer(CurrentUser.Id, Model.Id);

            if (OfferAccepted != null)
                PromoterChatMessages = (await _chatMessageRepository.GetLastHostChatMessages(OfferAccepted.Id, 3)).ToObservableCollection();

            var imageConverter = new ProfileImageConverter();
            // Deleted invitations, declined ones and those without a profile are left out. Null
            // Invitations gives an empty list.
            InvitationsMedias = (Model.Invitations ?? new ObservableCollection<GroupInvitation>())
                .Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined)
                .Select(x => new Media
                {
                    ThumbnailUrl = (string)imageConverter.Convert(x.ToProfile, null, null, null),
                    Url = (string)imageConverter.Convert(x.ToProfile, null, null, null),
                    UserProfileId = x.ToProfileId,
                    UserProfile = x.ToProfile
                })
                .OrderByDescending(x => x.UserProfileId == Model.AdminId)
                .ToObservableCollection();

            OnPropertyChanged(nameof(Model));
            await base.ProcessDataAsync();
        }
    }
}
