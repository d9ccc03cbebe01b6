using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Provide behaviour for a selection page with a search bar
    /// </summary>
    public abstract class BaseSelectionViewModel<T> : ListViewModel<T>
        where T : class, IDTO
    {
        /// <summary>
        /// Time to wait before executing remote search
        /// This will prevent repeated searches in short succession (i.e. a user typing)
        /// </summary>
        protected const double SERVER_SEARCH_DELAY = 2;

        /// <summary>
        /// Time to wait before executing local search
        /// This will prevent repeated searches in short succession (i.e. a user typing)
        /// </summary>
        protected const double LOCAL_SEARCH_DELAY = 0.5;

        /// <summary>
        /// Excluded items are matched by Id only, not by reference.
        /// </summary>
        private IEnumerable<T> _itemsToExclude;
        public IEnumerable<T> ItemsToExclude
        {
            get { return _itemsToExclude; }
            protected set
            {
                if (Equals(_itemsToExclude, value))
                    return;
                _itemsToExclude = value;
                OnPropertyChanged();
            }
        }

        private bool _searchEnabled;
        public bool SearchEnabled
        {
            get { return _searchEnabled; }
            set
            {
                if (_searchEnabled == value)
                    return;
                _searchEnabled = value;
                OnPropertyChanged();
            }
        }

        private string _searchTerm;
        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                // Case-insensitive, so changing only the letter case raises no change and starts
                // no search.
                if (String.Equals(_searchTerm, value, StringComparison.OrdinalIgnoreCase))
                    return;
                _searchTerm = value;
                OnPropertyChanged();
            }
        }

        private string _searchPlaceholder;
        public string SearchPlaceholder
        {
            get { return _searchPlaceholder; }
            set
            {
                if (String.Equals(_searchPlaceholder, value, StringComparison.OrdinalIgnoreCase))
                    return;
                _searchPlaceholder = value;
                OnPropertyChanged();
            }
        }

        private bool _autoSearchOnType;
        /// <summary>
        /// If true then when the user types into the search textbox it will trigger a search automatically
        /// </summary>
        protected bool AutoSearchOnType
        {
            get { return _autoSearchOnType; }
            set
            {
                if (_autoSearchOnType == value)
                    return;
                _autoSearchOnType = value;
                OnPropertyChanged();
            }
        }

        private bool _popAfterSelection;
        /// <summary>
        /// Should close this page when selection is made
        /// </summary>
        protected bool PopAfterSelection
        {
            get { return _popAfterSelection; }
            set
            {
                if (_popAfterSelection == value)
                    return;
                _popAfterSelection = value;
                OnPropertyChanged();
            }
        }

        private Func<T, Task<bool>> _validate;
        protected Func<T, Task<bool>> Validate
        {
            get { return _validate; }
            set
            {
                if (Equals(_validate, value))
                    return;
                _validate = value;
                OnPropertyChanged();
            }
        }

        protected abstract void Finish();

        protected BaseSelectionViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService) : base(repository, app, dialogsService, navigationService, insightsService)
        {
            // RemoteResultsWithoutSyncing is on by default, so typing waits SERVER_SEARCH_DELAY (2
            // seconds) rather than LOCAL_SEARCH_DELAY (0.5 seconds).
            SearchEnabled = true;
            SearchPlaceholder = Res.QuaveroRes.SearchPlaceholder;
            RemoteResultsWithoutSyncing = true;
            ItemsToExclude = new List<T>();
            PopAfterSelection = true;
        }

        /// <summary>
        /// Search the existing serach term and return those results
        /// </summary>
        public System.Windows.Input.ICommand Search
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // The previous token source is cancelled before a new search replaces it.
                    if (Cts != null)
                        Cts.Cancel();
                    Cts = new CancellationTokenSource();
                    // The term reaches the repository query through the "search" parameter.
                    AdditionalParameters["search"] = SearchTerm;
                    await RefreshAsync(true,false);
                }, this);
            }
        }

        /// <summary>
        /// Determines whether the item is not availabled to select (and thus in the exclusion list)
        /// </summary>
        public virtual bool IsItemNeedToBeExcluded(T item)
        {
            // Items with a null Id never match, so two items that both lack an Id do not exclude
            // each other. Example: excluding Ids {"a"} removes "a" and keeps null and "b".
            return ItemsToExclude != null && ItemsToExclude.Any(x => x.Id != null && x.Id == item.Id);
        }
        public override async Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            await base.ProcessDataAsync(cancellationToken);
            // Exclusion is applied after each load, so removed items stay hidden after every
            // refresh.
            if (Items != null)
            {
                // Remove our excluded items
                Items.RemoveRange(Items.Where(x => IsItemNeedToBeExcluded(x)).ToList());
            }
        }

        /// <summary>
        /// Setters call this without awaiting, so the delay and refresh below run after the setter
        /// has returned.
        /// </summary>
        protected async override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Handle changing of the search textbox
            if (propertyName == "SearchTerm")
            {
                // Every term change cancels the pending search token, even when auto search is
                // off.
                if (Cts != null)
                    Cts.Cancel();
                // If not auto search on typing then dont do anything
                if (!AutoSearchOnType)
                    return;
                // If we have text delay until short period to limiting the frequency of searches
                if (!String.IsNullOrWhiteSpace(SearchTerm))
                {
                    // Later typing does not cancel this delay. Each change still refreshes once
                    // its delay ends, reading the term current at that moment.
                    await Task.Delay(TimeSpan.FromSeconds(RemoteResultsWithoutSyncing ? SERVER_SEARCH_DELAY : LOCAL_SEARCH_DELAY));
                }
                // A blank term clears the "search" value, and the refresh below runs at once
                // without waiting.
                AdditionalParameters["search"] = SearchTerm;
                try
                {
                    Cts = new CancellationTokenSource();
                    await RefreshAsync(true, false);
                }
                catch (Exception exc)
                {
                    ReportError(exc, LoadingErrorMessage);
                }
            }
        }
    }
}
