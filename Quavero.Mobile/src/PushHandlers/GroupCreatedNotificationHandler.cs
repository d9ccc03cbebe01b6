using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles GroupModified only, whatever the class name says.
    /// </summary>
    public class GroupCreatedNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private readonly IGroupRepository _groupRepository;
        private IApp _app;

        public GroupCreatedNotificationHandler(
            IApp app,
            IGroupInvitationRepository groupInvitationRepository,
         INavigationService navigationService,
          IInsightsService insightsService,
         IPushNotificationRepository pushNotificationRepository,
          IUserRepository userRepository,
         IGroupRepository groupRepository)
         : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            _groupRepository = groupRepository;
            this._groupInvitationRepository = groupInvitationRepository;
            _app = app;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
            PushNotificationType.GroupModified
        };

        /// <summary>
        /// Same order as the guest handler: logging and the receipt stamp are not awaited before
        /// saving.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            base.Handle(notification);
            await this.SaveNotification(notification);
        }

        private async Task RetrieveGroup(PushNotification notification)
        {
            var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
            var groupInvitations = await this._groupInvitationRepository.LoadInvitationsForGroupAsync(group.Id, true);
            group.Invitations = new System.Collections.ObjectModel.ObservableCollection<GroupInvitation>(groupInvitations);

            await this._groupRepository.UpsertToCache(new Group[] { group });
            // Unlike the guest handler, the unseen groups list is also refreshed after caching.
            this.navigationService.NotifyViewModel<UnseenGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }

        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    // Parsed only for the Id. RetrieveGroup parses the payload again and refreshes
                    // the cache first.
                    var groupToParse = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                    await this.RetrieveGroup(notification);

                    var group = await this._groupRepository.Get(groupToParse.Id);

                    if (group != null)
                    {
                        // Only promoters and managers navigate, and other users just get the
                        // refreshed cache. A null CurrentUser or Profile throws, and the catch
                        // below reports it.
                        if (_app.CurrentUser.Profile.UserType == UserType.Promoter || _app.CurrentUser.Profile.UserType == UserType.Manager)
                        {
                            await navigationService.NavigateToAsync<PromoterEventGroupPromoterViewModel>(group);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.insightsService?.ReportException(ex);
                }
            }
        }
    }
}
