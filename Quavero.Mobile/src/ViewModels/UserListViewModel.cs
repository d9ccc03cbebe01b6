using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Newest users list. It shows only the first page.
	/// </summary>
	public class UserListViewModel : ListViewModel<User>
	{
		public ObservableCollection<User> _newUserList;

		public UserListViewModel(
   			IUserRepository userRepository,
   			IApp app,
   			IDialogsService dialogsService,
   			INavigationService navigationService,
   			IInsightsService insightsService)
			: base(userRepository, app, dialogsService, navigationService, insightsService)
		{
		}

        /// <summary>
        /// This also caps the query through Take, so at most 20 users are ever shown.
        /// </summary>
        public override int PageSize
        {
            get
            {
                return 20;
            }
        }

		protected override async Task ItemTappedAsync(User item)
		{
			await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(item);
		}

		public ObservableCollection<User> NewUserList
		{
			get { return _newUserList; }
			set
			{
				if (Equals(_newUserList, value))
					return;

				_newUserList = value;
				OnPropertyChanged(nameof(NewUserList));
			}
		}

		public override IMobileServiceTableQuery<User> Query
		{
			get
			{
				// Keeps only non-deleted users, newest first, and stops at one page.
				return base.Query
					.Where(x => x.Deleted == false)
				    .OrderByDescending(x => x.CreatedAt)
					.Take(PageSize);
			}
		}

		public override Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			// Copying Items into a new collection replaces the reference, so the binding sees a
			// change and refreshes.
			NewUserList = new ObservableCollection<User>(Items);
			return Task.FromResult(true);
		}
	}
}
