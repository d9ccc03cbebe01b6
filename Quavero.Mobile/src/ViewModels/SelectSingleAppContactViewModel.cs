using System.Linq;
using System.Linq.Expressions;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Picks one friendship of the current user, searched as the user types.
	/// </summary>
	public class SelectSingleAppContactViewModel : SingleSelectionViewModel<Friendship>
	{
		public SelectSingleAppContactViewModel(
			IFriendshipRepository friendshipRepository,
			IApp app,
			IDialogsService dialogsService,
			INavigationService navigationService,
			IInsightsService insightsService)
			: base(friendshipRepository, app, dialogsService, navigationService, insightsService)
		{
			AutoSearchOnType = true;
		}

		public override IMobileServiceTableQuery<Friendship> Query
		{
			get { return base.Query.Where(x => x.UserId == CurrentUser.Id); }
		}

		/// <summary>
		/// No exclusion list excludes nothing. Once Items exists, a friendship is excluded when it
		/// matches an entry by user id or profile Id.
		/// </summary>
		public override bool IsItemNeedToBeExcluded(Friendship item)
		{
			if (ItemsToExclude == null)
			{
				return false;
			}

			if (Items == null)
			{
				return base.IsItemNeedToBeExcluded(item);
			}
			else
			{
				return ItemsToExclude.Any(x => x.FriendUserId == item.FriendUserId || x.Friend.Profile.Id == item.Friend.Profile.Id);
			}
		}
	}
}
