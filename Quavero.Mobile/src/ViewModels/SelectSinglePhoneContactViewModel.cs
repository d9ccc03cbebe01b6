using System.Linq;
using System.Linq.Expressions;
using Quavero.DTO.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Picks one contact from the device address book. The server query is not used for results.
	/// </summary>
	public class SelectSinglePhoneContactViewModel : SingleSelectionViewModel<Friendship>
	{
		IEnumerable<PhoneContactFriendship> _phoneContacts;
		readonly IPhoneContactsService _phoneContactsService;
		public SelectSinglePhoneContactViewModel(
			IFriendshipRepository friendshipRepository,
			IApp app,
			IDialogsService dialogsService,
			INavigationService navigationService,
			IInsightsService insightsService,
			IPhoneContactsService phoneContactsService)
			: base(friendshipRepository, app, dialogsService, navigationService, insightsService)
		{
			_phoneContactsService = phoneContactsService;
		}

		public override IMobileServiceTableQuery<Friendship> Query
		{
			// The filter is always false, so only address-book contacts fill the list.
			get { return base.Query.Where(x => false); }
		}

		public override bool IsItemNeedToBeExcluded(Friendship item)
		{
			if (ItemsToExclude == null)
			{
				return false;
			}

			if (Items != null)
			{
				return ItemsToExclude.Any(x => x.FriendUserId == item.FriendUserId || x.Friend.Profile.Id == item.Friend.Profile.Id);
			}
			else
			{
				return base.IsItemNeedToBeExcluded(item);
			}
		}

		public override async Task ProcessDataAsync(CancellationToken cancellationToken)
		{
			await base.ProcessDataAsync(cancellationToken);

			// Items is emptied after the base processing and refilled from the address book.
			Items.Clear();
			try
			{
				// The address book is read once per instance and reused for every search.
				if (_phoneContacts == null)
				{
					_phoneContacts = await _phoneContactsService.GetPhoneContacts();
				}

				if (_phoneContacts != null)
				{
					var contacts = _phoneContacts;
					if (SearchTerm != null)
					{
						// Case-insensitive search on full name. Entries without a Friend or
						// Profile are skipped.
						contacts = _phoneContacts.Where(x => x.Friend != null && x.Friend.Profile != null && x.Friend.Profile.FullName.ToLowerInvariant().Contains(SearchTerm.ToLowerInvariant()));
					}

					var selectables = contacts
						.Where(x => !IsItemNeedToBeExcluded(x))
						.OrderBy(c => c.FriendName);

					Items.AddRange(selectables);
				}
			}
			catch(System.Exception e)
			{
				// On failure the error is reported and the list stays empty.
				ReportError(e);
			}
		}
	}
}
