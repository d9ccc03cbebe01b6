using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// A list view model whose loaded items are shown in groups keyed by GroupingExpression,
	/// in the order given by Sorting.
	/// </summary>
	public abstract class GroupedListViewModel<T, TKey> : ListViewModel<T> where T : class, IDTO
	{
		private ObservableCollection<GroupedCollection<IDTO, TKey>> _groupedItems;

		protected GroupedListViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(repository, app, dialogsService, navigationService, insightsService)
		{
		}

		public ObservableCollection<GroupedCollection<IDTO, TKey>> GroupedItems
		{
			get { return _groupedItems; }
			set
			{
				if (Equals(_groupedItems, value))
					return;

				_groupedItems = value;
				OnPropertyChanged();
			}
		}

		public abstract Func<T, TKey> GroupingExpression { get; }

		public virtual Func<MobileServiceCollection<T, T>, IOrderedEnumerable<T>> Sorting => null;

		public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			await base.ProcessDataAsync(cancellationToken);

			// With nothing loaded, GroupedItems keeps its previous groups.
			if (Items == null)
				return;

			// Without Sorting, items keep their loaded order. GroupBy orders groups by the first
			// appearance of each key and keeps item order within a group.
			var items = Sorting == null ? (IEnumerable<T>)Items : Sorting(Items);
			// A new collection is built each time, so the view gets one property change and not
			// one per item.
			GroupedItems = items.GroupBy(GroupingExpression)
				.Select(x => new GroupedCollection<IDTO, TKey>(x.Key, x))
				.ToObservableCollection();
		}
	}
}
