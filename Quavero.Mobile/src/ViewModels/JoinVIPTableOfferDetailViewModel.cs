using Quavero.DTO.Responses;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Offer detail that also loads the promoter's group for the party date and shows its guests'
    /// photos.
    /// </summary>
    public class JoinVIPTableOfferDetailViewModel : GuestOfferDetailViewModel
    {
        private Group groupVIPTable;
        private ObservableCollection<Media> _invitationsMedias;
		private bool _isGuestListOffer;

        public JoinVIPTableOfferDetailViewModel
        (
            IOfferRepository offerRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IClubRepository clubRepository,
            IGroupRepository groupRepository,
            IChatService chatService, 
            ICityRepository cityRepository
        ) : base(offerRepository, app, dialogsService, navigationService, insightsService, clubRepository, groupRepository, chatService, cityRepository)
        {
            // Unlike the base page, this refreshes on start, so GetRemoteDataAsync runs and loads
            // the VIP table group.
            this.RefreshOnStart = true;
            this.LocalRefreshOnStart = false;
        }

        public ObservableCollection<Media> InvitationsMedias
        {
            get { return _invitationsMedias; }
            set
            {
                if (Equals(_invitationsMedias, value))
                    return;

                _invitationsMedias = value;
                OnPropertyChanged(nameof(InvitationsMedias));
            }
        }

		public ICommand OpenGallery
		{
			get
			{
				return new RelayCommandWithArgsAsync<object>(async (media) =>
				{
					// The gallery opens only when there is at least one photo. The tapped item is
					// preselected if it is a Media, otherwise nothing is preselected.
					if(InvitationsMedias != null)
					{
						if(InvitationsMedias.Any())
						{
							await Navigation.NavigateToAsync<MediaGalleryViewModel>(new Models.MediaGalleryOptions
							{
								Medias = InvitationsMedias,
								SelectedMedia = media as Media
							});
						}
					}
				});
			}
		}

        public bool IsGuestListOffer
        {
            set
            {
                if (_isGuestListOffer == value)
                    return;

                _isGuestListOffer = value;
                OnPropertyChanged(nameof(IsGuestListOffer));
            }
            get
            {
                return _isGuestListOffer;
            }
        }

		public override async Task<Offer> GetRemoteDataAsync()
		{
            var remoteModel = await base.GetRemoteDataAsync();

            if (remoteModel != null)
			{
                // Finds the promoter's group for the offer's party date, with requestAllGroups
                // passed both as an argument and as a query option. The result is upserted to the
                // cache so local loads can read it.
                groupVIPTable = await _groupRepository.GetGroupByUserId(remoteModel.Promoter, remoteModel.Group.PartyDate, pullRemote: true, queryParameters: new System.Collections.Generic.Dictionary<string, string> {
                    { "requestAllGroups", bool.TrueString }
                });

                if(groupVIPTable != null) 
                {
                    await _groupRepository.UpsertToCache(groupVIPTable);
				}
			}

			return remoteModel;
		}

		public override async Task GetLocalDataAsync()
		{
			await base.GetLocalDataAsync();

            // The local model may lack its group, which is needed for PartyDate.
            if(Model.Group == null) {
                Model.Group = await _groupRepository.Get(Model.GroupId);
            }
            groupVIPTable = await _groupRepository.GetGroupByUserId(Model.Promoter, Model.Group.PartyDate);
		}

		public override Task ProcessDataAsync()
		{
			if (groupVIPTable?.Invitations != null)
			{
				try
				{
					// Lists guests who have a profile, are not deleted and are not NotGoing.
					// Thumbnail and full URL come from the same profile image. With no
					// invitations, the previous collection is kept.
					InvitationsMedias = groupVIPTable.Invitations
						.Where(x => !x.Deleted)
						.Where(x => x.ToProfile != null)
						.Where(x => x.Status != Quavero.Enum.GroupInvitationStatus.NotGoing)
						.Select(x => new Media
						{
							ThumbnailUrl = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
							Url = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
							UserProfileId = x.ToProfileId,
							UserProfile = x.ToProfile,
						}).ToObservableCollection();
				}
				catch (System.Exception e)
				{
					ReportError(e);
				}
			}   

            // Runs after the photos are built, and fills in a missing group and club.
            return base.ProcessDataAsync();
        }

		public override void Init(object args)
		{
			base.Init(args);

            // FreeEntry and Discount are not guest-list offers. Every other offer type is.
            if (Model.OfferType == Quavero.Enum.OfferTypes.FreeEntry || Model.OfferType == Quavero.Enum.OfferTypes.Discount)
			{
                IsGuestListOffer = false;
			}
			else
			{
				IsGuestListOffer = true;
			}
		}
	}
}
