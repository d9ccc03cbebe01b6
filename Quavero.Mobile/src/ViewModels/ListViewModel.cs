using Quavero.Enum;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Shows cached items page by page and, when online, replaces the cache for Query with a fresh
	/// server page. Subclasses supply Query, the tap handling and any post-processing.
	/// </summary>
	public abstract class ListViewModel<T>
		: DataViewModel<T> where T : class, IDTO
	{
		protected CancellationTokenSource Cts;

		private bool _remoteResultsWithoutSyncing;
		private bool _refreshOnStartup;
		private bool _localRefreshOnStartup;
		private bool _refreshOnComebackOnLine;
		private bool _throwSyncErrors;
		private bool _isRefresing;
		private bool _hasMoreItems;
		private bool _isLoadingMore;
		private bool _selectionEnabled;
		private bool _hasItems;
		private bool _isRefresingLocally;
		private MobileServiceCollection<T, T> _items;
		private MobileServiceCollection<T, T> _remoteItems;
		private int _pageSize = 25;
		private int _localPageSize;
		private bool _syncSuccessful;
		private Dictionary<string, string> _additionalParameters;
		private bool _refreshInProgress;

		protected ListViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(repository, app, dialogsService, navigationService, insightsService)
		{
			Cts = new CancellationTokenSource();
			AdditionalParameters = new Dictionary<string, string>();
			SelectionEnabled = true;
			RefreshOnStartup = true;
			LocalRefreshOnStartup = false;
			RefreshOnComebackOnLine = false;

			// Logging out cancels Cts. Loads still running then discard their results instead of
			// assigning them.
			app.LoggedOut += App_LoggedOut;
		}

		void App_LoggedOut(object sender, EventArgs e)
		{
			Cts.Cancel();
		}

		public ICommand ItemTapped => new RelayCommandWithArgs<T>(async args =>
		{
			if (args != null)
				await ItemTappedAsync(args);
		}, this);

		public T SelectedItem
		{
			// The getter always returns null, so the list never keeps a selection. Tapping the
			// same item again still fires ItemTapped.
			get { return default(T); }
			set
			{
				if (Equals(SelectedItem, value))
					return;

				if (value != null && SelectionEnabled)
				{
					ItemTapped.Execute(value);
					OnPropertyChanged();
				}
			}
		}

		protected bool RemoteResultsWithoutSyncing
		{
			get { return _remoteResultsWithoutSyncing; }
			set
			{
				if (_remoteResultsWithoutSyncing == value)
					return;

				_remoteResultsWithoutSyncing = value;
				OnPropertyChanged();
			}
		}

		protected bool RefreshOnStartup
		{
			get { return _refreshOnStartup; }
			set
			{
				if (_refreshOnStartup == value)
					return;

				_refreshOnStartup = value;
				OnPropertyChanged();
			}
		}

		protected bool LocalRefreshOnStartup
		{
			get { return _localRefreshOnStartup; }
			set
			{
				if (_localRefreshOnStartup == value)
					return;

				_localRefreshOnStartup = value;
				OnPropertyChanged();
			}
		}

		protected bool RefreshOnComebackOnLine
		{
			get { return _refreshOnComebackOnLine; }
			set
			{
				if (_refreshOnComebackOnLine == value)
					return;

				_refreshOnComebackOnLine = value;
				OnPropertyChanged();
			}
		}

		protected virtual string QueryId => null;

		protected bool ThrowSyncErrors
		{
			get { return _throwSyncErrors; }
			set
			{
				if (_throwSyncErrors == value)
					return;

				_throwSyncErrors = value;
				OnPropertyChanged();
			}
		}

		public bool IsRefreshing
		{
			get { return _isRefresing; }
			set
			{
				if (IsRefreshing == value)
					return;

				_isRefresing = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(ShowEmptyView));
			}
		}

		public bool HasMoreItems
		{
			get { return _hasMoreItems; }
			set
			{
				if (_hasMoreItems == value)
					return;

				_hasMoreItems = value;
				OnPropertyChanged();
			}
		}

		public bool IsLoadingMore
		{
			get { return _isLoadingMore; }
			set
			{
				if (_isLoadingMore == value)
					return;

				_isLoadingMore = value;
				OnPropertyChanged();
			}
		}

		public bool SelectionEnabled
		{
			get { return _selectionEnabled; }
			set
			{
				if (_selectionEnabled == value)
					return;

				_selectionEnabled = value;
				OnPropertyChanged();
			}
		}

		public bool HasItems
		{
			get { return _hasItems; }
			set
			{
				if (_hasItems == value)
					return;

				_hasItems = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(ShowEmptyView));
			}
		}

		public bool IsRefreshingLocally
		{
			get { return _isRefresingLocally; }
			set
			{
				if (IsRefreshingLocally == value)
					return;

				SetProperty(ref _isRefresingLocally, value);
				OnPropertyChanged(nameof(ShowEmptyView));
			}
		}

		/// <summary>
		/// Each of the three flags raises ShowEmptyView in its setter. A new flag added here needs
		/// the same notification.
		/// </summary>
		public virtual bool ShowEmptyView => !IsRefreshing && !HasItems && !IsRefreshingLocally;

		public MobileServiceCollection<T, T> Items
		{
			get { return _items; }
			set
			{
				if (Equals(_items, value))
					return;

				_items = value;
				OnPropertyChanged();
			}
		}

		protected MobileServiceCollection<T, T> RemoteItems
		{
			get { return _remoteItems; }
			set
			{
				if (Equals(_remoteItems, value))
					return;

				_remoteItems = value;
				OnPropertyChanged();
			}
		}

		public virtual Func<MobileServiceCollection<T, T>, IOrderedEnumerable<T>> OrderByExpression => null;

		public virtual int PageSize
		{
			get { return _pageSize; }
			set
			{
				if (_pageSize == value)
					return;

				_pageSize = value;
				// LocalPageSize derives from PageSize while unset, so its bindings must be
				// notified too.
				OnPropertyChanged(nameof(LocalPageSize));
				OnPropertyChanged();
			}
		}

		public virtual int LocalPageSize
		{
			// A zero local page size falls back to PageSize. With the defaults, both the local and
			// remote pages hold 25 items.
			get { return _localPageSize == 0 ? PageSize : _localPageSize; }
			set
			{
				if (_localPageSize == value)
					return;

				_localPageSize = value;
				OnPropertyChanged();
			}
		}

		protected bool SyncSuccessful
		{
			get { return _syncSuccessful; }
			private set
			{
				if (_syncSuccessful == value)
					return;

				_syncSuccessful = value;
				OnPropertyChanged();
			}
		}

		public virtual IMobileServiceTableQuery<T> Query => Repository.GetLocalTableQuery();

		public virtual string LoadingErrorMessage => QuaveroRes.GeneralError;

		protected Dictionary<string, string> AdditionalParameters
		{
			get { return _additionalParameters; }
			set
			{
				if (Equals(_additionalParameters, value))
					return;

				_additionalParameters = value;
				OnPropertyChanged();
			}
		}

		public virtual ICommand Refresh => new RelayCommand(async () => await RefreshAsync(true, true), this, null, "Refresh");

		public virtual ICommand LoadMore => new RelayCommand(async () =>
		{
			// This skips the call while a load is running, when no more pages exist, or when there
			// is no collection to extend. It prevents double page requests from scroll events.
			if (!HasMoreItems || IsLoadingMore || (Items == null && RemoteItems == null) || Query == null)
				return;

			try
			{
				IsBusy = true;

				IsLoadingMore = true;

				if (Items != null)
				{
					await Items.LoadMoreItemsAsync(LocalPageSize);
					HasMoreItems = Items != null && Items.HasMoreItems;
				}

				await ProcessDataAsync();
			}
			catch (Exception ex)
			{
				ReportError(ex, LoadingErrorMessage, true);
			}

			IsBusy = false;
			IsLoadingMore = false;
		}, this, null, "LoadMore");

		protected virtual async Task CacheRemoteItems()
		{
			if (RemoteItems != null)
				await Repository.UpsertToCache(RemoteItems.ToArray());
		}

		protected virtual async Task PurgeLocalItems()
		{
			await Repository.PurgeAsync(Query);
		}

		protected abstract Task ItemTappedAsync(T item);

		public virtual async Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
		{
			try
			{
				if (Cts == null || Cts.IsCancellationRequested)
					Cts = new CancellationTokenSource();

				var query = Query;

				if (query == null)
					return;

				if (Items == null)
					Items = new MobileServiceCollection<T, T>(query);

				// Items is created before this check so bindings get a collection even while
				// another refresh runs. An overlapping call returns here without touching IsBusy
				// or IsRefreshing, leaving them to the refresh already in progress.
				if (_refreshInProgress)
					return;

				IsBusy = true;

				_refreshInProgress = true;

				if (showLoadingIndicator)
					IsRefreshing = true;

				// Cached rows are shown before the network call, so the list fills even when the
				// remote fetch is slow or fails.
				await RefreshLocalData();

				if (!IsOffline && fetchRemoteData)
					await RefreshRemoteData();
			}
			catch (Exception ex)
			{
				ReportError(ex, LoadingErrorMessage, true);
			}

			// These resets sit after the catch, so they run on success and on error. They are
			// skipped only by the early returns above.
			IsBusy = false;
			IsRefreshing = false;
			_refreshInProgress = false;
		}

		public virtual async Task RefreshRemoteData()
		{
			await GetRemoteDataAsync(Cts.Token).RetryOnException(10);
			// This reloads from the cache just purged and refilled, so Items shows the server data
			// through the local paging collection.
			await RefreshLocalData();
		}

		public virtual async Task RefreshLocalData()
		{
			try
			{
				IsRefreshingLocally = true;

				await GetLocalDataAsync(Cts.Token);

				IsRefreshingLocally = false;

				await ProcessDataAsync();
			}
			catch (Exception ex)
			{
				Insights.ReportException(ex, Severity.Error);
			}
		}

		public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
		{
			base.OnNavigationServiceNotification(sender, notificationType, args);

			switch (notificationType)
			{
				case ViewModelNotificationType.LocalRefresh:
					await RefreshLocalData();
					break;
				case ViewModelNotificationType.ReSync:
					await RefreshAsync();
					break;
				case ViewModelNotificationType.Pop:
					await Navigation.PopAsync();
					break;
				case ViewModelNotificationType.PopIfTop:
					if (Navigation.CurrentViewModel == this)
						await Navigation.PopAsync();
					break;
				case ViewModelNotificationType.LoginCompleted:
					break;
			}
		}

		public virtual async Task GetLocalDataAsync(CancellationToken cancellationToken = default(CancellationToken), Expression<Func<T, DateTimeOffset>> orderByExpression = null)
		{
			var stopwatch = Stopwatch.StartNew();

			if (Query != null)
			{
				var query = Query;

				if (orderByExpression != null)
				{
					query = Query.OrderBy(orderByExpression);
				}

				var items = await Repository.GetMobileServiceCollection(query, LocalPageSize);

				// A cancelled token drops the page that was read, so nothing is assigned after
				// logout.
				if (!cancellationToken.IsCancellationRequested)
				{
					Items = items;

					HasItems = Items != null && Items.Any();

					// An empty result always reports no further pages.
					HasMoreItems = HasItems && Items.HasMoreItems;

					stopwatch.Stop();
				}
			}
		}

		public virtual async Task GetRemoteDataAsync(CancellationToken cancellationToken)
		{
			if (Query != null && !IsOffline)
			{
				try
				{
					var query = Repository.GetRemoteTableQuery();

					query.Query = Query.Query;

					if (AdditionalParameters != null)
					{
						foreach (var keyPair in AdditionalParameters)
						{
							query.Parameters.Add(keyPair);
						}
					}

					var items = await Repository.GetMobileServiceCollection(query, PageSize);

					RemoteItems = items;

					// RemoteItems is assigned before this check, so it still holds the fetched
					// page when the token is cancelled. The cache is left untouched in that case.
					if (!cancellationToken.IsCancellationRequested)
					{
						// no point in purging old items from cached when we can't get remote data.
						if (RemoteItems != null)
						{
							// this might take a while for larger result sets
							//by default we purge the cache first because it makes the paging code way simpler
							await PurgeLocalItems();
							// This runs after the purge. Reversing the two calls would delete the
							// rows just written.
							await CacheRemoteItems();
							await RefreshCachedImages();
						}

						HasItems = RemoteItems.Any();

						HasMoreItems = RemoteItems.HasMoreItems;
					}
				}
				catch (WebException webException)
				{
					// Losing the connection is expected on mobile, so a connect failure is dropped
					// silently. Other web errors still reach the user.
					if (webException.Status != WebExceptionStatus.ConnectFailure)
						ReportError(webException, LoadingErrorMessage);
				}
				catch (Exception ex)
				{
					ReportError(ex, LoadingErrorMessage);
				}
			}
		}

		protected virtual Task RefreshCachedImages()
		{
			return Task.FromResult(true);
		}

		public virtual async Task SyncLocalData(CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				SyncSuccessful = false;

				if (Query != null)
				{
					foreach (var keyPair in AdditionalParameters)
						Query.Parameters.Add(keyPair);

					if (!IsOffline)
					{
						try
						{
							IsBusy = true;

							// With the default null QueryId, each pull is a full pull rather than
							// an incremental one.
							await Repository.PullAsync(QueryId,
								Query.WithParameters(AdditionalParameters),
								cancellationToken,
								new PullOptions { MaxPageSize = PageSize });

							SyncSuccessful = true;
						}
						catch (TaskCanceledException)
						{
							IsBusy = false;
							return;
						}
						catch (Exception ex)
						{
							// The rethrow is caught by the outer handler below and goes to
							// Insights, not to the caller.
							if (ThrowSyncErrors)
							{
								IsBusy = false;
								throw;
							}
							ReportError(ex, null);
						}

						IsBusy = false;
					}

					if (!cancellationToken.IsCancellationRequested)
						await GetLocalDataAsync(cancellationToken);

					HasItems = Items != null && Items.Any();

					HasMoreItems = HasItems && Items.HasMoreItems;
				}
			}
			catch (Exception ex)
			{
				Insights.ReportException(ex, Severity.Error);
			}
		}

		public virtual Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.FromResult(true);
		}

		public override async void OnStart()
		{
			base.OnStart();

			// LocalRefreshOnStartup takes precedence and shows only cached data, with no remote
			// fetch.
			if (LocalRefreshOnStartup)
				await RefreshAsync(false);
			else if (RefreshOnStartup)
				await RefreshAsync();
		}

		protected override async void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs connectivityChangedEventArgs)
		{
			base.OnConnectivityChanged(sender, connectivityChangedEventArgs);

			// Only a visible screen refreshes on reconnect, so hidden pages in the navigation
			// stack do not all hit the backend at once.
			if (connectivityChangedEventArgs.IsConnected && RefreshOnComebackOnLine && IsVisible)
				await RefreshAsync();
		}
	}
}
