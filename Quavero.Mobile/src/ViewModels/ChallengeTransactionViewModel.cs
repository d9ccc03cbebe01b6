using System;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    public class ChallengeTransactionViewModel : ViewModel
    {
        private readonly ITransactionRepository _transactionRepository;
        private Transaction _transaction;
        private string _challengeReason;
        public string ChallengeReason
        {
            get { return _challengeReason; }
            set
            {
                if (string.Equals(_challengeReason, value)) return;
                SetProperty(ref _challengeReason, value);
                // IsReasonFilled depends on the reason text, so it is raised along with it.
                OnPropertyChanged(nameof(IsReasonFilled));
            }
        }

        public ChallengeTransactionViewModel(
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            ITransactionRepository transactionRepository) : base(
            app,
            dialogsService,
            navigationService,
            insightsService)
        {
            _transactionRepository = transactionRepository;
        }

        public override void Init(object args)
        {
            base.Init(args);
            // Submitting requires a Transaction here; any other argument leaves this null.
            _transaction = args as Transaction;
        }

        public bool IsReasonFilled => !string.IsNullOrWhiteSpace(ChallengeReason);

        public ICommand SubmitDisputeCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Text equal to the QuaveroRes.ChallengeReason resource counts as not filled,
                    // although IsReasonFilled accepts it.
                    if (string.IsNullOrWhiteSpace(ChallengeReason) || ChallengeReason.Equals(QuaveroRes.ChallengeReason))
                    {
                        await Dialogs.AlertAsync(QuaveroRes.TransactionChallengeWarning);
                        return;
                    }
                    _transaction.Status = TransactionStatus.Challenged;
                    _transaction.ChallengeReason = ChallengeReason;
                    await _transactionRepository.UpdateAsync(_transaction, false);
                    Navigation.NotifyViewModel<TransactionListViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    // The detail page is removed so the pop does not return to this transaction's
                    // details. The list was already told to refresh from local data, and the cloud
                    // push runs after the user has left.
                    Navigation.RemoveFromNavigationStack<TransactionDetailViewModel>(true);
                    await Navigation.PopAsync();
                    await _transactionRepository.PushAsync();
                }, this);
            }
        }
    }
}
