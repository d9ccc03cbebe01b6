using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using System.Windows.Input;
using Quavero.Mobile.Converters;
using Quavero.Mobile.DataProcessors;
using Quavero.Res;
using Quavero.DTO.Helpers;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Detail screen for a Group from the promoter's side. It shows member tiles, the promoter's
    /// offers and the venues the group requested, and marks the group as seen.
    /// </summary>
    public class PromoterEventGroupPromoterViewModel : DetailsViewModel<Group>
    {
        private readonly IOfferRepository _offerRepository;
        private readonly IChatService _chatService;
        private readonly IClubListingRepository _clubListingRepository;
        private readonly IClubRepository _clubRepository;
        private readonly IPromoterService _promoterService;
        private readonly ISeenGroupsProcessor _seenGroupsProcessor;
        private ObservableCollection<Media> _invitationsMedias;
        private bool _isInvitationsLoading;
        private bool _hasDesiredClub;
        private bool _hasOffers;

        public ObservableCollection<Media> InvitationsMedias
        {
            get { return _invitationsMedias; }
            set
            {
                if (Equals(_invitationsMedias, value))
                {
                    return;
                }
                _invitationsMedias = value;
                OnPropertyChanged(nameof(InvitationsMedias));
            }
        }

        public bool IsInvitationsLoading
        {
            get { return _isInvitationsLoading; }
            set
            {
                if (_isInvitationsLoading == value)
                {
                    return;
                }
                _isInvitationsLoading = value;
                OnPropertyChanged(nameof(IsInvitationsLoading));
            }
        }

        public bool HasDesiredClub
        {
            get { return _hasDesiredClub; }
            set
            {
                if (_hasDesiredClub == value)
                {
                    return;
                }

                _hasDesiredClub = value;
                OnPropertyChanged(nameof(HasDesiredClub));
            }
        }

        public bool HasOffers
        {
            get { return _hasOffers; }
            set
            {
                if (_hasOffers == value)
                {
                    return;
                }
                _hasOffers = value;
                OnPropertyChanged(nameof(HasOffers));
            }
        }

        public ICommand SelectedOfferTapped
        {
            get
            {
                return new RelayCommandWithArgsAsync<Offer>(async offer =>
                {
                    if (offer != null)
                    {
                        await Navigation.NavigateToAsync<PromoterOfferViewModel>(offer);
                    }
                });
            }
        }

        public ICommand SelectedClubRequestTapped
        {
            get
            {
                return new RelayCommandWithArgsAsync<ClubRequest>(async clubRequest =>
                {
                    if (clubRequest?.ClubListing?.Location != null)
                    {
                        await Navigation.NavigateToAsync<ClubDetailsViewModel>(clubRequest.ClubListing.Location);
                    }
                });
            }
        }

        public ICommand GoToProfile
        {
            get
            {
                return new RelayCommandWithArgsAsync<Media>(async media =>
                {
                    if (media != null)
                    {
                        // Maps the tapped tile back to its invitation by ToProfileId. If no
                        // invitation matches, nothing is opened.
                        var profile = Model.Invitations.FirstOrDefault(x => x.ToProfileId == media.UserProfileId)?.ToProfile;
                        if (profile != null)
                        {
                            await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(profile);
                        }
                    }
                });
            }
        }

        public ICommand OpenGallery
        {
            get
            {
                return new RelayCommandWithArgsAsync<object>(async media =>
                {
                    // The gallery opens only when at least one member tile exists.
                    if (InvitationsMedias != null && InvitationsMedias.Any())
                    {
                        var medias = new List<IList<Media>>();
                        // This filter and source order match ProcessDataAsync. Each gallery row
                        // therefore lines up with a tile in InvitationsMedias, so the tile index
                        // can serve as SelectedPosition.
                        foreach (var invite in Model.Invitations.Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined))
                        {
                            var invMedias = invite.ToProfile.GetProfileMedias();
                            // A member with no profile media still gets one entry from the profile
                            // image, so every row has at least one item.
                            if (!invMedias.Any())
                            {
                                invMedias.Add(new Media
                                {
                                    ThumbnailUrl = (string)new ProfileImageConverter().Convert(invite.ToProfile, null, null, null),
                                    Url = (string)new ProfileImageConverter().Convert(invite.ToProfile, null, null, null),
                                    UserProfileId = invite.ToProfileId,
                                    UserProfile = invite.ToProfile
                                });
                            }
                            // Items are sorted by Url, descending. Only among equal Urls does the
                            // admin's media come first, because descending on a bool puts true
                            // first.
                            medias.Add(invMedias.OrderByDescending(x => x.Url)
                                .ThenByDescending(mediaItem => mediaItem.UserProfileId == Model.AdminId).ToList());
                        }
                        await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions
                        {
                            Group = Model,
                            Medias = medias,
                            SelectedPosition = InvitationsMedias.IndexOf(media as Media)
                        });
                    }
                });
            }
        }

        public ICommand MakeOffer
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // After an offer is made, the offers are reloaded from the repository so the
                    // list and HasOffers include the new one.
                    await _promoterService.MakeOffer(Model, async result =>
                    {
                        await LoadOffers();
                        Insights.TrackEvent("Promoter Offer Made");;
                    });
                });
            }
        }

        public ICommand RequestBetterPhotos
        {
            get
            {
                return new RelayCommandWithArgsAsync<object>(async args =>
                {
                    await _promoterService.RequestBetterPhotos(Model);
                });
            }
        }

        public PromoterEventGroupPromoterViewModel(IGroupRepository groupRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IOfferRepository offerRepository,
            IChatService chatService, IClubListingRepository clubListingRepository, IClubRepository clubRepository,
            IPromoterService promoterService, ISeenGroupsProcessor seenGroupsProcessor)
            : base(groupRepository, app, dialogsService, navigationService, insightsService)
        {
            _offerRepository = offerRepository;
            _clubListingRepository = clubListingRepository;
            _chatService = chatService;
            _clubRepository = clubRepository;
            _promoterService = promoterService;
            _seenGroupsProcessor = seenGroupsProcessor;

            // Both flags start true. They only turn false once a loaded list is found empty.
            InvitationsMedias = new ObservableCollection<Media>();
            IsInvitationsLoading = false;
            HasOffers = true;
            HasDesiredClub = true;
            // The getter builds a new command on each access. This toolbar item keeps the instance
            // it was created with.
            ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.MakeOffer, Command = MakeOffer });
        }

        public override async void Init(object args)
        {
            base.Init(args);
            if (Model != null)
            {
                // Offers that arrive with the passed-in model are cached before any remote load.
                await CacheOffers(Model.Offers);
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only on the first load.
            _seenGroupsProcessor.SetSeenGroup(Model.Id);
        }

        public override async Task GetLocalDataAsync()
        {
            await base.GetLocalDataAsync();
            // Replaces Model.Offers with the repository's non-deleted offers for the current user
            // and this group.
            await LoadOffers();
        }

        public override async Task<Group> GetRemoteDataAsync()
        {
            // The loading indicator is shown only when there are no members to display yet. A
            // refresh with existing members keeps the current tiles without it.
            if ((Model.Invitations == null
                || !Model.Invitations.Any()))
            {
                IsInvitationsLoading = true;
            }
            var remoteModel = await base.GetRemoteDataAsync();
            if (remoteModel != null && remoteModel.Offers != null && remoteModel.Offers.Any())
            {
                await CacheOffers(remoteModel.Offers);
            }
            IsInvitationsLoading = false;
            return remoteModel;
        }

        public override async Task ProcessDataAsync()
        {
            // Raised first so that bindings on Model refresh before the derived collections are
            // rebuilt.
            OnPropertyChanged(nameof(Model));
            if (Model?.Invitations != null)
            {
                // Each remaining member gets one tile from the profile image. Deleted invitations,
                // declined invitations and invitations without a profile are excluded.
                InvitationsMedias = Model.Invitations.Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined).Select(x =>
                              new Media
                              {
                                  ThumbnailUrl = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
                                  Url = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
                                  UserProfileId = x.ToProfileId,
                                  UserProfile = x.ToProfile
                              }).ToObservableCollection();
            }

            if (Model != null)
            {
                if (Model.Offers != null)
                {
                    HasOffers = Model.Offers.Any();

                    // Offers without a Club are resolved by ClubId, one awaited lookup at a time.
                    foreach (var offer in Model.Offers.Where(x => x.Club == null))
                    {
                        offer.Club = await _clubRepository.Get(offer.ClubId);
                    }
                }

                if (Model.RequestedListings != null)
                {
                    HasDesiredClub = Model.RequestedListings.Any();

                    // The listing is fetched before its location, because the location id comes
                    // from the listing.
                    foreach (var clubRequest in Model.RequestedListings.Where(x => x.ClubListing == null || x.ClubListing.Location == null))
                    {
                        clubRequest.ClubListing = await _clubListingRepository.Get(clubRequest.ClubListingId);
                        clubRequest.ClubListing.Location = await _clubRepository.Get(clubRequest.ClubListing.LocationId);
                    }
                }
            }

            await base.ProcessDataAsync();
            
            // Sent after base processing so the seen-groups list refreshes from local data.
            Navigation.NotifyViewModel<SeenGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }

        private async Task CacheOffers(IEnumerable<Offer> offers)
        {
            if (offers != null && offers.Any())
            {
                await _offerRepository.UpsertToCache(offers.ToArray());
            }
        }

        private async Task LoadOffers()
        {
            var offers = await _offerRepository.GetPromoterGroupOffers(CurrentUser.Id, Model.Id, false);
            // Deleted offers are dropped, and HasOffers follows the filtered count.
            Model.Offers = offers.Where(x => !x.Deleted).ToObservableCollection();
            HasOffers = Model.Offers.Any();
        }
    }
}
