using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Newtonsoft.Json;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Handles GuestGroupCreated. The notification is saved for the list, and a tap refreshes the
    /// group and opens a gallery of guest photos.
    /// </summary>
    public class GuestGroupCreatedNotificationHandler : BasePushNotificationHandler
    {
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private readonly IGroupRepository _groupRepository;
        private IApp _app;

        public GuestGroupCreatedNotificationHandler(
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
            PushNotificationType.GuestGroupCreated
        };

        /// <summary>
        /// base.Handle is not awaited, so saving starts while logging and the receipt stamp may
        /// still be pending.
        /// </summary>
        public override async void Handle(PushNotification notification)
        {
            base.Handle(notification);
            await this.SaveNotification(notification);
        }

        /// <summary>
        /// AdditionalData must be a JSON Group with an Id. Its invitations are replaced by freshly
        /// loaded ones before caching, so the Get that follows sees them.
        /// </summary>
        private async Task RetrieveGroup(PushNotification notification)
        {
            var group = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
            var groupInvitations = await this._groupInvitationRepository.LoadInvitationsForGroupAsync(group.Id, true);
            group.Invitations = new System.Collections.ObjectModel.ObservableCollection<GroupInvitation>(groupInvitations);

            await this._groupRepository.UpsertToCache(new Group[] { group });
        }

        public async override Task NavigateToDetails(PushNotification notification)
        {
            if (notification != null && CanHandle(notification.Type) && !string.IsNullOrWhiteSpace(notification.AdditionalData))
            {
                try
                {
                    // Parsed here only for the Id. RetrieveGroup parses the same payload again.
                    var groupToParse = JsonConvert.DeserializeObject<Group>(notification.AdditionalData);
                    await this.RetrieveGroup(notification);

                    var group = await this._groupRepository.Get(groupToParse.Id);

                    if (group != null)
                    {
                        var medias = new List<IList<Media>>();
                        // Deleted and declined invitations, and those without a profile, are
                        // skipped. Each remaining invitation becomes one gallery row.
                        var invitationsWithPhotos = group.Invitations.Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined);
                        foreach (var invitation in invitationsWithPhotos)
                        {
                            var images = ProfileMediaHelper.GetProfileMedias(invitation.ToProfile);
                            // Url descending is the primary key, and the admin flag only breaks
                            // ties. With urls "b" and "a", "b" comes first whoever owns it.
                            medias.Add(images
                                            .OrderByDescending(x => x.Url)
                                            .ThenByDescending(mediaItem => mediaItem.UserProfileId == group.AdminId)
                                            .ToList());
                        }

                        await navigationService.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions { Group = group, Medias = medias, SelectedPosition = 0 });
                    }
                }
                catch (Exception ex)
                {
                    // Bad JSON, a null group or a failed load is reported, and nothing opens.
                    this.insightsService?.ReportException(ex);
                }
            }
        }
    }
}
