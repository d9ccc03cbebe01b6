using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Caches a newly created transaction only when its notification is tapped, then opens its
    /// detail page. Handle is not overridden, so receipt runs only the base handling.
    /// </summary>
    public class TransactionCreatedHandler : BasePushNotificationHandler
    {
        private ITransactionRepository _transactionRepository;

        public TransactionCreatedHandler(IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService,
            IUserRepository userRepository,
            ITransactionRepository transactionRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _transactionRepository = transactionRepository;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.TransactionCreated,
        };
        public override async Task NavigateToDetails(PushNotification notification)
        {
            try
            {
                var transaction = JsonConvert.DeserializeObject<Transaction>(notification.AdditionalData);
                // The transaction is cached before navigating, so the stored copy already matches
                // the payload when the page opens.
                await _transactionRepository.UpsertToCache(transaction);
                await NavigationService.NavigateToAsync<TransactionDetailViewModel, TransactionListViewModel>(transaction);
            }
            catch (Exception ex)
            {
                // Any failure is reported at information level, and navigation is skipped.
                insightsService.ReportException(ex, Severity.Information);
            }
        }
    }

    /// <summary>
    /// Keeps the cached transaction current both on receipt and again on tap. Each time it asks
    /// TransactionDetailViewModel to resync.
    /// </summary>
    public class TransactionUpdatedHandler : BasePushNotificationHandler
    {
        private ITransactionRepository _transactionRepository;

        public TransactionUpdatedHandler(IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            INavigationService navigationService,
            IUserRepository userRepository,
            ITransactionRepository transactionRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _transactionRepository = transactionRepository;
        }

        public override async void Handle(PushNotification notification)
        {
            try
            {
                await UpdateTransaction(notification);
            }
            catch (Exception ex)
            {
                insightsService.ReportException(ex, Severity.Information);
            }
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.TransactionUpdated,
        };

        public override async Task NavigateToDetails(PushNotification notification)
        {
            try
            {
                // The payload is parsed twice: once inside UpdateTransaction for caching, and once
                // here for navigation.
                await UpdateTransaction(notification);
                var transaction = JsonConvert.DeserializeObject<Transaction>(notification.AdditionalData);
                await NavigationService.NavigateToAsync<TransactionDetailViewModel, TransactionListViewModel>(transaction);
            }
            catch (Exception ex)
            {
                insightsService.ReportException(ex, Severity.Information);
            }
        }

        /// <summary>
        /// Shared by the receive path and the tap path. A malformed payload throws from here, and
        /// both paths catch it.
        /// </summary>
        private async Task UpdateTransaction(PushNotification notification)
        {
            var transaction = JsonConvert.DeserializeObject<Transaction>(notification.AdditionalData);
            await _transactionRepository.UpsertToCache(transaction);
            NavigationService.NotifyViewModel<TransactionDetailViewModel>(this, ViewModelNotificationType.ReSync, null);
        }
    }
}
