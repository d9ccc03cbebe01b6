using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms.Internals;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Read-only list of a group's offers, grouped by promoter. Tapping an offer opens the
    /// VIP-table detail or the regular guest detail.
    /// </summary>
    public class PromotersOffersViewModel : GroupedListViewModel<Offer, User>
    {
        private IClubRepository _clubRepository;
        private Group _group;
        private List<Offer> _offers;

        public PromotersOffersViewModel(IOfferRepository offerRepository, IApp app,
            IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService,IClubRepository clubRepository)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
            // At startup only local data is shown; there is no remote refresh.
            RemoteResultsWithoutSyncing = false;   
            RefreshOnStartup = false;
            LocalRefreshOnStartup = true;
            _clubRepository = clubRepository;
        }

        public override async void Init(object args)
        {
            base.Init(args);
            _group = args as Group;
            if (_group != null)
            {
                // Offers embedded in the group are shown straight from Init. Later loads replace
                // _offers with Items. Only those the local table lacks are cached: its own copies
                // are newer than the group's (a skip updates the offer, not always the group).
                _offers = _group.Offers.ToList();
                var cached = (await Repository.GetAll(x => x.GroupId == _group.Id, false)).Select(x => x.Id).ToList();
                await Repository.UpsertToCache(_offers.Where(x => !cached.Contains(x.Id)).ToArray());
                await GroupItems();     
            }
        }

        public override IMobileServiceTableQuery<Offer> Query
            => base.Query.Where(x => x.GroupId == _group.Id);

        protected override async Task ItemTappedAsync(Offer item)
        {
            if (item.IsJoinVIPTableBooking)
            {
                await Navigation.NavigateToAsync<JoinVIPTableOfferDetailViewModel>(item);
            }
            else
            {
                await Navigation.NavigateToAsync<GuestOfferDetailViewModel>(item);
            }

        }

        public override Func<Offer, User> GroupingExpression
        {
            get { return t => t.Promoter; }
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default)
        {
            _offers = Items.ToList();
            await GroupItems();
        }

        public async Task GroupItems()
        {
            
            if (_offers != null)
            {
                // Offers missing their club load it one at a time, so N such offers mean N
                // sequential lookups.
                foreach (var offer in _offers.Where(x => x.Club == null))
                {
                    offer.Club = await _clubRepository.Get(offer.ClubId);
                }
                
                // Deleted offers, offers without a Promoter and offers from suspended promoters
                // are hidden. Promoter.Profile must be loaded for every remaining offer. Sorting
                // by balance before GroupBy keeps first-occurrence order. For example, promoter B
                // with 80 is listed before promoter A with 50.
                GroupedItems = _offers.Where(x => !x.Deleted && x.Promoter != null && !x.Promoter.Profile.IsProfileSuspended).OrderByDescending(p => p.Promoter.Profile.AccountBalance).GroupBy(t => t.PromoterId)
                    .Select(x => new GroupedCollection<IDTO,User>(_offers.FirstOrDefault(i => i.PromoterId == x.Key)?.Promoter,x))
                    .ToObservableCollection();
   
            }
            else
            {
                GroupedItems = new ObservableCollection<GroupedCollection<IDTO,User>>();
            }
        }
    }
}
