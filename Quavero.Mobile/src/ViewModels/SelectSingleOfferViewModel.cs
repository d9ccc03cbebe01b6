using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Lets the user pick one offer of a group. Offers are shown grouped by promoter.
	/// </summary>
	public class SelectSingleOfferViewModel : SingleSelectionViewModel<Offer>
	{
		private string _groupId;
		private ObservableCollection<GroupedCollection<Offer, User>> _groupedItems;

		public ICommand SelectedOffer
		{
			get
			{
				return new RelayCommandWithArgsAsync<object>(async (args) =>
				{
					// Taps whose argument is not an ISelection are ignored.
					if (args is ISelection)
					{
						await ItemTappedAsync(args as Offer);
					}
				});
			}
		}

		public ObservableCollection<GroupedCollection<Offer, User>> GroupedItems
		{
			get
			{
				return _groupedItems;
			}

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

		public SelectSingleOfferViewModel(IOfferRepository offerRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(offerRepository, app, dialogsService, navigationService, insightsService)
		{
			RemoteResultsWithoutSyncing = false;
			GroupedItems = new ObservableCollection<GroupedCollection<Offer, User>>();
		}

		public override IMobileServiceTableQuery<Offer> Query
		{
			get
			{
				// Restricts the query to the group passed to Init as Options.AdditionalParam. That
				// value is null when it is not a string.
				return base.Query.Where(x => x.GroupId == _groupId);
			}
		}

		public override Task ProcessDataAsync(CancellationToken cancellationToken = default (CancellationToken))
		{
			if (GroupedItems == null)
			{
				GroupedItems = new ObservableCollection<GroupedCollection<Offer, User>>();
			}

			if (Items != null) 
			{
				// Offers are sorted by club name before grouping, so offers inside each group keep
				// that order. Groups follow the first appearance of each promoter. For example,
				// B(p1), A(p2), C(p1) gives p2:[A] then p1:[B, C]. The header is the Promoter of
				// that promoter's first offer.
				GroupedItems = Items.OrderBy(o => o.Club.Name).GroupBy(t => t.PromoterId).Select(
				x => new GroupedCollection<Offer, User>(Items.FirstOrDefault(i => i.PromoterId == x.Key).Promoter, x.Select(f => f))).ToObservableCollection();
			}

			return Task.FromResult(true);
		}

		public override void Init(object args)
		{
			base.Init(args);
			if (Options != null)
			{
				_groupId = Options.AdditionalParam as string;
			}
		}
	}
}
