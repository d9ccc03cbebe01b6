using Quavero.Enum;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Autofac;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services.Implementations
{
    public class PromoterService : IPromoterService
    {
        readonly IToastService _toastService;
        readonly IChatService _chatService;
        readonly IInsightsService _insightsService;
        readonly IApp _app;
        readonly IDialogsService _dialogService;
        readonly ITransactionRepository _transactionRepository;
        readonly INavigationService _navigationService;
        readonly IDeviceInfoService _deviceInfoService;

        public PromoterService(IDialogsService dialogService, IApp app, IToastService toastService,
                               IChatService chatService,
                               IInsightsService insightsService, ITransactionRepository transactionRepository, INavigationService navigationService, IDeviceInfoService deviceInfoService)
        {
            _toastService = toastService;
            _chatService = chatService;
            _insightsService = insightsService;
            _dialogService = dialogService;
            _transactionRepository = transactionRepository;
            _navigationService = navigationService;
            _deviceInfoService = deviceInfoService;
            _app = app;
        }

        /// <summary>
        /// Checks run in this order, and each can stop the offer: suspended account, push
        /// notifications not enabled, open fees. onSave is called only when the offer page reports
        /// Saved.
        /// </summary>
        public async Task MakeOffer(Group group, Action<AddEditResult<Offer>> onSave)
        {
            try
            {
                if (group == null)
                    return;
                // IsSuspended is a string. Any non-blank value counts as suspended and is shown
                // with its leading underscores trimmed, e.g. "__reason" is shown as "reason".
                if (!string.IsNullOrWhiteSpace(_app.CurrentUser?.Profile?.IsSuspended))
                {
                    await _dialogService.AlertAsync(string.Format(QuaveroRes.AccountSuspendedToMakeOffer, _app.CurrentUser.Profile.IsSuspended.TrimStart('_')));
                    return;
                }
                if (!await PushHelper.EnforcePnEnabledAsync(QuaveroRes.RecommendedEnablePushOnPromoter))
                {
                    return;
                }
                var openFees = await _transactionRepository.GetUserOpenFees();
                if (openFees.Count > 0)
                {
                    await _dialogService.AlertAsync(QuaveroRes.OpenFeesAlertBeforeOffer);
                    // With open fees, the user is taken to the first one instead of the offer
                    // page.
                    await _navigationService.NavigateToAsync<TransactionDetailViewModel>(openFees.First());
                    return;
                }
                var resultPage = await _navigationService.NavigateToAddEditModel<PromoterMakeOfferViewModel, Offer>(new Offer
                {
                    GroupId = group.Id,
                    Group = group,
                    IsTableBooking = group.IsTableBooking,
                    PromoterId = _app.CurrentUser?.Id,
                    MinSpend = group.CalculateMinimumSpend()
                });
                if (resultPage.Status == Enums.AddEditResultStatus.Saved)
                    onSave?.Invoke(resultPage);
            }
            catch (Exception e)
            {
                _insightsService.ReportException(e);
                // ignored
            }
        }

        /// <summary>
        /// The request goes to the group's chat room (the room id is the group id) as a pending
        /// system message.
        /// </summary>
        public async Task RequestBetterPhotos(Group group)
        {
            try
            {
                var chatMessage = new ChatMessage
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Message = QuaveroRes.PromoterHasRequestedBetterPhotosForYourGroup,
                    ChatRoomId = group.Id,
                    FromUserId = "system",
                    GroupId = group.Id,
                    Status = MessageStatus.Pending,
                    MessageDate = DateTimeOffset.Now
                };
                await _chatService.SendMessage(chatMessage);
            }
            catch (Exception e)
            {
                _insightsService.ReportException(e);
                // ignored
            }
            // This sits outside the try block, so the toast shows whether or not the message was
            // sent.
            _toastService.ShowToast(QuaveroRes.BetterPhotosHaveBeenRequested);
        }
    }
}
