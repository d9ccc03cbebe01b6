using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Detail screen for one offer. It shows the club's city and the group's invited guests, and
    /// lets the promoter who made the offer delete it.
    /// </summary>
    public class PromoterOfferViewModel : DetailsViewModel<Offer>
    {
        private readonly IOfferRepository _offerRepository;
        private readonly IGroupRepository _groupRepository;
        private string _cityName;
        private ObservableCollection<Media> _invitationsMedias;

        public PromoterOfferViewModel(IOfferRepository offerRepository, IApp app,
            IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IGroupRepository groupRepository)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
            _offerRepository = offerRepository;
            _groupRepository = groupRepository;
            InvitationsMedias = new ObservableCollection<Media>();
        }

        public string CityName
        {
            get => _cityName;
            set
            {
                if (string.Equals(_cityName, value))
                {
                    return;
                }

                _cityName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when a user is signed in, an offer is loaded and that user's Id equals the
        /// offer's PromoterId. Both the delete toolbar item and the delete command depend on it.
        /// </summary>
        bool IsOfferCreator => CurrentUser != null && Model != null && CurrentUser.Id == Model.PromoterId;


        public ObservableCollection<Media> InvitationsMedias
        {
            get => _invitationsMedias;
            set
            {
                if (Equals(_invitationsMedias, value))
                {
                    return;
                }

                _invitationsMedias = value;
                OnPropertyChanged();
            }
        }

        public ICommand DeleteOffer
        {
            get
            {
                // Each read of DeleteOffer builds a new command. The creator check runs again when
                // the command executes, so it does nothing for other users wherever it is bound.
                return new RelayCommandAsync(async () =>
                    {
                        //Do nothing if this offer wasnt created by the current user.
                        if (!IsOfferCreator)
                        {
                            return;
                        }

                        if (await Dialogs.QuestionAsync(QuaveroRes.AreYouSureRemoveOffer, null, QuaveroRes.Yes, QuaveroRes.No))
                        {
                            // The offer is read again by Id. If it is no longer found, nothing is
                            // deleted and the page stays open.
                            var offer = await _offerRepository.Get(Model.Id);

                            if (offer != null)
                            {
                                var group = await _groupRepository.Get(Model.GroupId);
                                var localOffer = group.Offers.FirstOrDefault(x => x.Id == offer.Id);
                                if (localOffer != null)
                                {
                                    group.Offers.Remove(localOffer);
                                }
                                
                                // Order matters here: local changes first, then listeners are
                                // notified, then the page is popped, and only then PushAsync. The
                                // screen therefore closes before the server round trip.
                                await _groupRepository.UpdateAsync(group,false);
                                await _offerRepository.DeleteAsync(offer,false);

                                // The two offer lists reload locally, and the unseen-groups screen
                                // is told which group's offers changed, so they reflect the
                                // deletion before the push finishes.
                                Navigation.NotifyViewModel<PromoterEventGroupPromoterViewModel>(this, ViewModelNotificationType.LocalRefresh);
                                Navigation.NotifyViewModel<PromoterMakeOfferViewModel>(this, ViewModelNotificationType.LocalRefresh);

                                Navigation.NotifyViewModel<UnseenGroupsViewModel>(this, ViewModelNotificationType.UpdateGroupOffers,group.Id);


                                // Anything thrown by PushAsync below happens after this page has
                                // already left the navigation stack.
                                await Navigation.PopAsync();

                                await _offerRepository.PushAsync();
                            }
                        }
                    },this);
            }
        }

        public ICommand SelectClub
        {
            get
            {
                return new RelayCommandWithArgsAsync<Media>(async media =>
                {
                    // The tapped media argument is not used; this always opens the offer's club.
                    await Navigation.NavigateToAsync<ClubDetailsViewModel>(Model.Club);
                },this);
            }
        }

        public ICommand OpenGallery
        {
            get
            {
                return new RelayCommandWithArgsAsync<Media>(async media =>
                {
                    // The gallery opens on the tapped guest, with the whole guest list to page
                    // through.
                    await Navigation.NavigateToAsync<MediaGalleryViewModel>(
                        new Models.MediaGalleryOptions
                        {
                            Medias = InvitationsMedias,
                            SelectedMedia = media
                        });
                },this);
            }
        }

        public override void Init(object args)
        {
            // IsOfferCreator reads Model and CurrentUser, so it is checked only after base.Init.
            base.Init(args);
            if (IsOfferCreator)
            {
                ToolbarItems.Add(new ToolbarItem {Text = QuaveroRes.DeleteOffer,Command = DeleteOffer});    
            }

            
            

            if(Model != null)
            {
                // CityName is set only when the club, its city and a non-empty name are all
                // present. Otherwise it keeps its previous value, which is null on a new instance.
                if(Model.Club != null && Model.Club.City != null && !string.IsNullOrEmpty(Model.Club.City.Name))
                {
                    CityName = Model.Club.City.Name;
                }

                if (Model.Group != null && Model.Group.Invitations != null && Model.Group.Invitations.Count > 0)
                {
                    // Only guests whose invitation is not deleted, has a loaded ToProfile and is
                    // not still Waiting are shown. The same profile image serves as both thumbnail
                    // and full image. If no invitation qualifies, the collection becomes empty.
                    InvitationsMedias = Model.Group.Invitations.Where(x => !x.Deleted && x.ToProfile != null && x.Status != Quavero.Enum.GroupInvitationStatus.Waiting).Select(x => new Media
                    {
                        ThumbnailUrl = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
                        Url = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
                        UserProfileId = x.ToProfileId,
                        UserProfile = x.ToProfile
                    }).ToObservableCollection();
                 
                }
            }   


           

        }
    }
}
