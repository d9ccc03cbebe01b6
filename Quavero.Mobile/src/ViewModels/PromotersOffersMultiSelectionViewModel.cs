using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Lets the user pick among a group's offers, grouped under each promoter. An offer starts
    /// selected when it is already accepted.
    /// </summary>
    public class PromotersOffersMultiSelectionViewModel : MultiSelectionViewModel<Offer>
    {
        private Group _group;
        private ObservableCollection<GroupedCollection<Selection<Offer>,User>> _groupedItems;

        public ObservableCollection<GroupedCollection<Selection<Offer>,User>> GroupedItems
        {
            get => _groupedItems;
            set
            {
                if (Equals(_groupedItems, value))
                {
                    return;
                }

                _groupedItems = value;
                OnPropertyChanged();
            }
        }

        public PromotersOffersMultiSelectionViewModel(IOfferRepository offerRepository, IApp app,
            IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
            RemoteResultsWithoutSyncing = false;
            GroupedItems = new ObservableCollection<GroupedCollection<Selection<Offer>,User>>();
            PageSize = 100;
        }

        public override void Init(object args)
        {
            base.Init(args);
            // Init accepts either the Group itself or MultipleSelectionOptions carrying it in
            // AdditionalParam. The options form wins when given.
            _group = args as Group;
            var options = args as MultipleSelectionOptions<Offer>;
            if (options != null)
            {
                _group = options.AdditionalParam as Group;
            }
        }

        /// <summary>
        /// The query reads _group.Id, so Init must have received a group before any load.
        /// </summary>
        public override IMobileServiceTableQuery<Offer> Query
            => base.Query.Where(x => x.GroupId == _group.Id);

        public override Task ProcessDataAsync(CancellationToken cancellationToken = default)
        {
            if (GroupedItems == null)
            {
                GroupedItems = new ObservableCollection<GroupedCollection<Selection<Offer>,User>>();
            }

            if (Items != null)
            {
                // Each header is the Promoter of the first offer with that PromoterId. It is null
                // if that offer's Promoter is not loaded.
                GroupedItems = Items.GroupBy(t => t.PromoterId)
                    .Select(x => new GroupedCollection<Selection<Offer>,User>(Items.FirstOrDefault(i => i.PromoterId == x.Key)?.Promoter,
                        x.Select(f => new Selection<Offer> {Item = f,Selected = f.IsAccepted}))).ToObservableCollection();
            }
            // SelectableItems is rebuilt from GroupedItems on every call. When Items is null, the
            // previous groups are used again.
            SelectableItems.Clear();

            foreach (var offer in GroupedItems)
            {
                SelectableItems.AddRange(offer);
            }

            return Task.FromResult(true);
        }
    }
}
