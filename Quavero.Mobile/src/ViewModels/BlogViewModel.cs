using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Enums;
using Quavero.Res;

using Quavero.Mobile.Services;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
	public class BlogViewModel : ListViewModel<Blog>
	{
		BlogCategory _category;
		public BlogCategory Category
		{
			get
			{
				return _category;
			}
			set
			{
				// Query and QueryId are raised along with Category so the list rebuilds its query
				// and cache key for the new filter.
				if (_category == value)
					return;
				_category = value;
				OnPropertyChanged(nameof(Query));
				OnPropertyChanged(nameof(QueryId));
				OnPropertyChanged(nameof(Category));
			}
		}

		/// <summary>
		/// Short-circuits on IsUserLogged before touching Profile. It reads App.CurrentUser
		/// directly, without the settings fallback in CurrentUser.
		/// </summary>
		public bool IsUserPromoter => IsUserLogged && App.CurrentUser.Profile.IsPromoter;

		public BlogViewModel(IBlogRepository blogRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(blogRepository, app, dialogsService, navigationService, insightsService)
		{
			IsRefreshing = true;
		}

		public override IMobileServiceTableQuery<Blog> Query
		{
			get
			{
				switch (Category)
				{
					case BlogCategory.Blog:
						return base.Query.Where(x => x.Category == QuaveroRes.Blog).OrderByDescending(x => x.CreatedAt);

					case BlogCategory.Jobs:
						return base.Query.Where(x => x.Category == QuaveroRes.Jobs).OrderByDescending(x => x.CreatedAt);

					case BlogCategory.PromoterNews:
						return base.Query.Where(x => x.Category == QuaveroRes.Promoter).OrderByDescending(x => x.CreatedAt);

					// Any other category value shows the Blog posts. Every case sorts newest
					// first.
					default:
						return base.Query.Where(x => x.Category == QuaveroRes.Blog).OrderByDescending(x => x.CreatedAt);

				}
			}
		}

		/// <summary>
		/// Gives one key per category, e.g. "BlogsJobs", so categories do not share cached results.
		/// </summary>
		protected override string QueryId => "Blogs" + Category.ToString();

		protected override Task ItemTappedAsync(Blog item)
		{
			return Navigation.NavigateToAsync<BlogDetailsViewModel>(item);
		}

		public ICommand SelectBlogCommand
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					// Category is set before the refresh so RefreshAsync runs with the new Query.
					Category = BlogCategory.Blog;
					await RefreshAsync();
				});
			}
		}

		public ICommand SelectJobsCommand
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					Category = BlogCategory.Jobs;
					await RefreshAsync();
				});
			}
		}
		public ICommand SelectPromoterCommand
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					Category = BlogCategory.PromoterNews;
					await RefreshAsync();
				});
			}
		}
	}
}
