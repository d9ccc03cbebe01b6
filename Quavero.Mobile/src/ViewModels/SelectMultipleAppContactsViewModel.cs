using System.Linq;
using System.Linq.Expressions;
using Quavero.DTO.Responses;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Quavero.Mobile.Models;
using Quavero.Res;
using Quavero.Enum;

namespace Quavero.Mobile.ViewModels
{
	public class SelectMultipleAppContactsViewModel : MultiSelectionViewModel<Friendship>
	{
		public SelectMultipleAppContactsViewModel(
			IFriendshipRepository friendshipRepository,
			IApp app,
			IDialogsService dialogsService,
			INavigationService navigationService,
			IInsightsService insightsService)
			: base(friendshipRepository, app, dialogsService, navigationService, insightsService)
		{
			RemoteResultsWithoutSyncing = false;
			AutoSearchOnType = true;
		}

		public override IMobileServiceTableQuery<Friendship> Query
		{
			get { return base.Query.Where(x => x.UserId == CurrentUser.Id); }
		}

		/// <summary>
		/// Up to 300 friendships per page.
		/// </summary>
		public override int PageSize
		{
			get
			{
				return 300;
			}
		}

		//called after Items collection changed
		public override Task ProcessDataAsync(CancellationToken cancellationToken)
		{
			// Keeps only friends with an app profile that are not in ItemsToExclude. Friendships
			// without a Friend or Profile are dropped.
			var itemsWithoutBoyOrGirl = Items.Where(x => x.Friend?.Profile != null
				&& (x.Friend.Profile.ProfileType == UserProfileType.Quavero || x.Friend.Profile.ProfileType == UserProfileType.App)
				&& !IsItemNeedToBeExcluded(x));

			if (SearchTerm != null)
			{
				// Case-insensitive substring match on full name. An empty term matches everyone.
				itemsWithoutBoyOrGirl = itemsWithoutBoyOrGirl.Where(f => f.Friend.Profile.FullName.ToLowerInvariant().Contains(SearchTerm.ToLowerInvariant()));
			}

			var selectables = itemsWithoutBoyOrGirl.OrderBy(f => f.Friend.Profile.FullName).Select(x => new Selection<Friendship>
			{
				Item = x,
				Selected = SelectedItems.Any(selectedItem => AreEqual(selectedItem, x))
			}).ToObservableCollection();

			SelectableItems = selectables;
			return Task.FromResult(0);
		}

		protected override bool AreEqual(Friendship item1, Friendship item2)
		{
			// Friendships are matched by FriendUserId. Two null ids count as equal.
			return item1.FriendUserId == item2.FriendUserId;
		}

		public override bool IsItemNeedToBeExcluded(Friendship item)
		{
			if (item == null)
			{
				return true;
			}

			if (ItemsToExclude == null)
			{
				return false;
			}

			// Any match on user id, e-mail, phone or profile Id excludes the item. A null field on
			// the excluded entry is skipped, so null never matches null.
			foreach (var stateItem in ItemsToExclude)
			{
				if (stateItem.FriendUserId != null && stateItem.FriendUserId == item.FriendUserId)
				{
					return true;
				}

				if (item.Friend?.Profile != null)
				{
					if (stateItem.Friend?.Profile != null)
					{
						if (stateItem.Friend.Profile.Email != null && item.Friend.Profile.Email == stateItem.Friend.Profile.Email)
						{
							return true;
						}

						if (stateItem.Friend.Profile.PhoneNumber != null && item.Friend.Profile.PhoneNumber == stateItem.Friend.Profile.PhoneNumber)
						{
							return true;
						}

						if (stateItem.Friend.Profile.Id != null && item.Friend.Profile.Id == stateItem.Friend.Profile.Id)
						{
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
