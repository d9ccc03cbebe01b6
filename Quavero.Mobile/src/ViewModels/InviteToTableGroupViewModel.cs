using Quavero.DTO.Responses;
using Quavero.DTO.Helpers;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Shows another group and lets a host invite it to join their table.
	/// </summary>
	public class InviteToTableGroupViewModel : DetailsViewModel<Group>
	{
		#region Private Fields

		Group groupVIPTable;
		private readonly IOfferRepository offerRepository;
        readonly IOfferCreator _offerCreator;
        ObservableCollection<Media> invitationsMedias;
		bool isInvitationsLoading;
		bool hasDesiredClub;
		bool isAlreadyInvited;
		bool canMakeOffer;

		#endregion

		#region public Props

		public ObservableCollection<Media> InvitationsMedias
		{
			get { return invitationsMedias; }
			set
			{
				if (Equals(invitationsMedias, value))
					return;

				invitationsMedias = value;
				OnPropertyChanged();
			}
		}

		public bool IsInvitationsLoading
		{
			get { return isInvitationsLoading; }
			set
			{
				if (isInvitationsLoading == value)
					return;

				isInvitationsLoading = value;
				OnPropertyChanged();
			}
		}

		public bool HasDesiredClub
		{
			get { return hasDesiredClub; }
			set
			{
				if (hasDesiredClub == value)
					return;

				hasDesiredClub = value;
				OnPropertyChanged();
			}
		}

		public bool IsAlreadyInvited
		{
			get { return isAlreadyInvited; }
			set
			{
				if (isAlreadyInvited == value)
					return;

				isAlreadyInvited = value;
				OnPropertyChanged();
			}
		}

        public bool CanMakeOffer
        {
            get { return canMakeOffer; }
            set
            {
                if (canMakeOffer == value)
                    return;

                canMakeOffer = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand SelectedClubRequestTapped =>
			new RelayCommandWithArgsAsync<ClubRequest>(async clubRequest =>
			{
				if (clubRequest?.ClubListing?.Location != null)
				await Navigation.NavigateToAsync<ClubDetailsViewModel>(clubRequest.ClubListing.Location);
			});

        /// Command: go to profile
        public ICommand GoToProfile =>
			new RelayCommandWithArgsAsync<Media>(async media =>
			{
				if (media != null)
				{
                    // Maps a tapped photo back to the invited profile through the first invitation
                    // matching its profile id.
                    var profile = Model.Invitations.FirstOrDefault(x => x.ToProfileId == media.UserProfileId)?.ToProfile;
                    if (profile != null)
                    {
                        await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(profile);
                    }
                }
			});

		public ICommand OpenGallery => new RelayCommandWithArgsAsync<object>(async media =>
		{
			if (InvitationsMedias != null && InvitationsMedias.Any())
			{
				var medias = new List<IList<Media>>();

				// Same filter as InvitationsMedias in ProcessDataAsync, so gallery pages line up
				// with the tapped thumbnail's index.
				foreach (var item in Model.Invitations.Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined))
				{
					var profileMedias = item.ToProfile.GetProfileMedias();

					// The admin-first ordering only breaks ties between equal Url values.
					medias.Add(profileMedias.OrderByDescending(x => x.Url)
					                        .ThenByDescending(mediaItem => mediaItem.UserProfileId == Model.AdminId)
					                        .ToList());
				}

				// IndexOf gives -1 when the argument is not a Media in the list.
				await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions { Group = Model, Medias = medias, SelectedPosition = InvitationsMedias.IndexOf(media as Media) });
			}
		});

		public ICommand InviteToJoinTableCommand => new RelayCommandAsync(async () =>
		{
            // Hosts without an accepted table booking get an explanation instead of the
            // confirmation.
            if (!CanMakeOffer)
            {
                await Dialogs.AlertAsync(QuaveroRes.OnlyInviteIfAcceptedOffer);
                return;
            }

            if (await Dialogs.QuestionAsync(QuaveroRes.InviteToJoinYourTableConfirmation, null, QuaveroRes.Yes, QuaveroRes.No))
            {
                // Creates the offer, leaves the screen, syncs offers, then marks this group
                // invited.
                await _offerCreator.CreateJoinTableOffer(groupVIPTable, Model);
                await Navigation.PopAsync();
                await offerRepository.PushAsync();
                IsAlreadyInvited = true;
            }
		});

		#endregion
		#region Constructors

		public InviteToTableGroupViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IOfferCreator offerCreator, IOfferRepository offerRepository) : base(groupRepository, app, dialogsService, navigationService, insightsService)
		{
			this.offerRepository = offerRepository;
            _offerCreator = offerCreator;
            InvitationsMedias = new ObservableCollection<Media>();
			IsInvitationsLoading = false;
			// Starts true, so the no-club state appears only after ProcessDataAsync finds no
			// requested listings.
			HasDesiredClub = true;
		}

		#endregion
		#region Init

		public override async void Init(object args)
		{
			// Entity is the group shown here; RelatedEntity is the host's table group that sends
			// the invitation.
			var parameters = args as DetailsOptions<Group, Group>;
			base.Init(parameters.Entity);
			groupVIPTable = parameters.RelatedEntity;

			if (Model.Offers != null && Model.Offers.Count > 0)
			{
				// A prior invitation is a non-deleted join-table offer from the table group's
				// admin. With no offers, IsAlreadyInvited keeps its current value.
				IsAlreadyInvited = Model.Offers.Any(a => !a.Deleted && a.PromoterId == groupVIPTable.AdminId && a.IsJoinVIPTableBooking);
			}
			// Must run after IsAlreadyInvited is set above. Inviting is allowed only when no
			// invitation exists yet and the host table group's accepted offer is a table booking.
			CanMakeOffer = !IsAlreadyInvited && groupVIPTable.AcceptedOffer != null && groupVIPTable.AcceptedOffer.IsTableBooking;
		}

		#endregion
		#region Get Data
		public override async Task<Group> GetRemoteDataAsync()
		{
			// The loading state shows only when there are no invitations yet, so a refresh keeps
			// the existing list visible.
			if (Model.Invitations == null || !Model.Invitations.Any())
				IsInvitationsLoading = true;
			var entity = await base.GetRemoteDataAsync();

			IsInvitationsLoading = false;
            return entity;
		}

		public async override Task ProcessDataAsync()
		{
			OnPropertyChanged(nameof(Model));

			if (Model?.Invitations != null)
			{
				InvitationsMedias = Model.Invitations.Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined).Select(x => new Media { ThumbnailUrl = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null), Url = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null), UserProfileId = x.ToProfileId, UserProfile = x.ToProfile }).ToObservableCollection();
			}

			HasDesiredClub = Model.RequestedListings.Any();
			await base.ProcessDataAsync();
		}
		#endregion
    }
}
