using Quavero.Enum;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Quavero.DTO.Responses;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Lets the group's organiser accept a venue's offer. Only the group admin may accept, only
    /// while the group can still take offers, and only after confirming a venue outside the
    /// requested listings.
    /// </summary>
    public class ConfirmAcceptOfferViewModel : DetailsViewModel<Offer>
    {
        #region Fields/Services 
        protected readonly IGroupRepository _groupRepository;
        private readonly IClubListingRepository _clubListingRepository;
        private readonly IClubRepository _clubRepository;
        private readonly ICityRepository _cityRepository;
        private Group _group;
        #endregion

        public ConfirmAcceptOfferViewModel(IOfferRepository offerRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IClubRepository clubRepository,
            ICityRepository cityRepository,
            IGroupRepository groupRepository,
            IChatService chatService,
            IClubListingRepository clubListingRepository)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
            this._groupRepository = groupRepository;
            this._clubListingRepository = clubListingRepository;
            this._clubRepository = clubRepository;
            this._cityRepository = cityRepository;
            // The page works on the offer it was handed: no copy replaces it while the page starts.
            this.RefreshOnStart = false;
        }

        #region BaseDtDetailsViewModel implementation
        public override async void Init(object args)
        {
            base.Init(args);
        }
        #endregion

        #region Commands
        public ICommand YesCommand
        {
            get { return new RelayCommandAsync(async () => { await AcceptOffer(); }, this); }
        }

        public ICommand NoCommand
        {
            get { return new RelayCommandAsync(async () => { await Navigation.PopAsync(); }, this); }
        }
        #endregion

        #region Methods

        public async Task AcceptOffer()
        {
            if (CurrentUser == null || App.CurrentUser == null)
            {
                Insights.ReportException(new Exception("Accept Offer - Current User is null"));
                return;
            }

            // The group is loaded once and kept in the field. It is also assigned to Model.Group
            // so later reads through the offer see the same instance.
            if (_group == null)
            {
                _group = await _groupRepository.Get(Model.GroupId);
                Model.Group = _group;
            }

            if (Model?.Club == null)
            {
                Model.Club = await _clubRepository.Get(Model.ClubId);

                if (Model.Club == null)
                {
                    Insights.ReportException(new Exception("Accept Offer - Club is null"));

                    return;
                }
            }            

            // The admin check has to come after the group is loaded, because AdminId is read from
            // it.
            if (CurrentUser.Id != _group.AdminId)
            {
                Dialogs.Alert(QuaveroRes.OnlyOrganiserCanAcceptOffer);
                return;
            }

            // City is filled in before CanAcceptOffers is read. It tries the group's own value
            // first, then the offer's group, then the repository.
            _group.City = _group.City ?? Model?.Group.City ?? await _cityRepository.Get(_group.CityId);
            if (!_group.CanAcceptOffers)
            {
                Dialogs.Alert(QuaveroRes.NoMoreBookingTonight);
                Insights.TrackEvent("LateAccept");
                return;
            }

            var needsConfirmClub = false;

            if (_group.RequestedListings != null)
            {
                // Listings without a ClubListing are fetched one at a time, so the LocationId
                // comparison below has data to read.
                foreach (var clubRequest in _group.RequestedListings)
                    if (clubRequest.ClubListing == null)
                        clubRequest.ClubListing = await _clubListingRepository.Get(clubRequest.ClubListingId);

                // The organiser is asked only when at least one listing was requested and none is
                // at the offer's club. For example, with listings at clubs A and B, an offer from
                // C asks and an offer from A goes straight on. A null or empty request list also
                // goes straight on.
                if (_group.RequestedListings.Count > 0 && _group.RequestedListings.All(a => a.ClubListing.LocationId != Model.ClubId))
                {
                    needsConfirmClub = await Dialogs.QuestionAsync(string.Format(QuaveroRes.ClubNotInClubRequsted, Model.Club.Name), null, QuaveroRes.Yes, QuaveroRes.No);
                }
                else
                {
                    needsConfirmClub = true;
                }
            }
            else
            {
                needsConfirmClub = true;
            }

            if (needsConfirmClub)
            {
                if (!await PushHelper.EnforcePnEnabledAsync(QuaveroRes.EnablePNAcceptedOffer))
                {
                    return;
                }
                
                if (Model.OfferType == OfferTypes.GroupOffer)
                {
                    await this.Dialogs.AlertAsync(QuaveroRes.NowYouNeedToChatToHost);
                }
                else
                {
                    await this.Dialogs.AlertAsync(QuaveroRes.NowYouNeedToChatToThePromoter);
                }

                // The outcome is read back from Model.IsAccepted after this call.
                await ((IOfferRepository)Repository).AcceptGroupOffer(_group, Model);

                if (Model.IsAccepted)
                {
                    // Local state is updated here so the cached group already shows the acceptance
                    // before PushAsync syncs it.
                    _group.GroupStatus = GroupStatus.OfferAccepted;
                    _group.CountPromoterNewMessages = 1;
                    var offer = _group.Offers?.FirstOrDefault(a => a.Id == Model.Id);
                    if (offer != null)
                    {
                        offer.IsAccepted = true;

						// The cache is written only when the accepted offer is found in the
						// group's own Offers list.
						await _groupRepository.UpsertToCache(new [] { _group });
                    }

                    Insights.TrackEvent("Guest Offer Accepted");

                    if(Model.IsJoinVIPTableBooking)
                    {
                        Insights.TrackEvent("Accept Join");
                    }

                }

                Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);

                // The offers list is removed from the stack, so going back lands on the group
                // details page.
                Navigation.RemoveFromNavigationStack<PromotersOffersViewModel>();
                await Navigation.GoBackTo<GroupDetailsViewModel>();

                //After navigation, sinde this is an action page, we want to inmediatelly make the offer appear in network
                await Repository.PushAsync();
            }
        }

        #endregion
    }
}
