using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public class TransactionListViewModel : ListViewModel<Transaction>
    {
        private TransactionListParam _param;
        private ITransactionService _transactionService;

        public TransactionListViewModel(
            ITransactionRepository transactionRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            ITransactionService transactionService) : base(
            transactionRepository,
            app,
            dialogsService,
            navigationService,
            insightsService)
        {
			_transactionService = transactionService;
		}

        public decimal AccountBalance { get { return App.CurrentUser.Profile.AccountBalance; } }

        public bool IsBalanceAvailable 
        {
            get { return App.CurrentUser.Profile.AccountBalance > 0; }
        }

        public Country BalanceCurrencyCountry { get { return App.CurrentUser.Profile.City.Country; } }

        public override async void OnStart()
        {
            await RefreshAsync(true, true);
        }

        private ObservableCollection<GroupedCollection<TransactionListModel, string>> _transactions;

        public ObservableCollection<GroupedCollection<TransactionListModel, string>> Transactions
        {
            get { return _transactions; }
            set
            {
                if (Equals(_transactions, value)) return;
                SetProperty(ref _transactions, value);
            }
        }

        public override IMobileServiceTableQuery<Transaction> Query
        {
            get
            {
                // Read into a local so the filter captures the id value rather than a member chain
                // on App.
                var currentUserId = App.CurrentUser.Id;
                return base.Query.Where(x => x.UserId == currentUserId);
            }
        }

        protected override async Task ItemTappedAsync(Transaction item)
        {
            // Reloaded by id so the detail page gets the stored record rather than the list row.
            var transaction = await Repository.Get(item.Id);
            await Navigation.NavigateToAsync<TransactionDetailViewModel>(transaction);
        }

        /// <summary>
        /// Pulls from the cloud first so the local read that follows includes the synced rows.
        /// </summary>
        public override async Task RefreshRemoteData()
        {
            await SyncLocalData(Cts.Token);
            await RefreshLocalData();
        }

        public override async Task GetLocalDataAsync(CancellationToken cancellationToken = default(CancellationToken), Expression<Func<Transaction, DateTimeOffset>> orderByExpression = null)
        {
            Stopwatch watch = Stopwatch.StartNew();
            if (Query == null) return;

            var orderedQuery = Query.OrderByDescending(y => y.CreatedAt);

            var result = await Repository.GetMobileServiceCollection(orderedQuery, LocalPageSize);

            // If the refresh is cancelled during the fetch, the previous Items stay untouched.
            if (cancellationToken.IsCancellationRequested) return;

            Items = result;
            HasItems = Items != null && Items.Any();
            HasMoreItems = HasItems && Items.HasMoreItems;
            watch.Stop();
        }

		public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
            await base.ProcessDataAsync(cancellationToken);
		    // The ToList builds each TransactionListModel once, so the countries set in the loop
		    // below stay on the same instances when the sorted sequence is read again for
		    // grouping. Items with no Group fall back to CreatedAt, which must then have a value.
		    var transactions = Items.Select(x => new TransactionListModel(x)).ToList().OrderByDescending(x => x.Group?.PartyDate ?? x.CreatedAt.Value.Date);
		    foreach (var transaction in transactions)
		    {
		        var country = await _transactionService.GetTransactionCountry(transaction.Id);
		        transaction.CurrencyCountry = country;
		    }
		    var transactionsByDay = transactions.GroupBy(x=>x.Group?.PartyDate.Date ?? x.CreatedAt.Value.Date);
            // Makes one group per calendar day, newest first. Each header uses the current
            // culture: weekday, day without a leading zero, full month name and four-digit year.
            this.Transactions = transactionsByDay.Select(x => new GroupedCollection<TransactionListModel, string>(x.Key.ToString("dddd d MMMM yyyy"), x.OrderByDescending(y => y.Group?.PartyDate ?? y.CreatedAt.Value.Date))).ToObservableCollection();
		}

        protected override string QueryId
        {
            // Each user gets a distinct query id. It is null while no user is signed in.
            get { return App.CurrentUser == null ? null : $"{nameof(Transactions)}-{App.CurrentUser.Id}"; }
        }

	    public override void OnAppearing()
	    {
	        base.OnAppearing();
	        if (_param != null && _param.ShowOpenFeesDialog)
	        {
                Dialogs.Alert(QuaveroRes.OpenFeesAlert);
	            // Cleared so the alert shows once per Init, not every time the page reappears.
	            _param = null;
	        }
	    }

        public ICommand RequestPayoutCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (AccountBalance > 0)
                    {
                        Dialogs.Alert(QuaveroRes.RequestPayoutStillDevelopment);
                        return;
                    }
                    Dialogs.Alert(QuaveroRes.RequestPayoutNoBalance);

                }, this);
            }
        }

	    public override async void Init(object args)
	    {
            base.Init(args);
	        var transactionListParam = args as TransactionListParam;
	        // Any other argument type keeps the earlier parameter.
	        if (transactionListParam != null)
            {
	            _param = transactionListParam;
	        }
	    }
        public class TransactionListParam
        {
            public bool ShowOpenFeesDialog { get; set; }
        }
    }
}
