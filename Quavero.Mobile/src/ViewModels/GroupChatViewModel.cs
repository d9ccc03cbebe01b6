using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Caching;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Newtonsoft.Json.Linq;
using Quavero.Mobile.Repositories;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using Quavero.Mobile.Models;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.DTO.Helpers;
using Quavero.Mobile.Converters;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    public class GroupChatViewModel : ChatViewModel
    {
        private readonly IGroupInvitationRepository _groupInvitationRepository;
        private readonly IGroupRepository _groupRepository;
        IEnumerable<GroupInvitation> _groupInvitations;
        public GroupChatViewModel(	IMobileServiceClient mobileClient,
                                    IApp app,
			                        IDialogsService dialogsService,
			                        INavigationService navigationService,
			                        IInsightsService insightsService,
			                        IChatService chatService,
                                    IMediaPickerService mediaPickerService,
                                    IGroupInvitationRepository groupInvitationRepository,
                                    IOfferRepository offerReposiory,
                                    IGroupRepository groupReposiory,
                                    IChatMessageRepository chatMessageRepository,
                                    ICacheService cacheService,
                                    IClubRepository clubRepository,
                                    IUserRepository userRepository)
			                        : base(	mobileClient,
                                            app,
                                            dialogsService,
                                            navigationService,
                                            insightsService,
                                            chatService,
                                            mediaPickerService,
                                            offerReposiory,
                                            groupReposiory,
                                            chatMessageRepository,
                                            cacheService,
                                            clubRepository,
                                            userRepository)
		{
			_groupInvitationRepository = groupInvitationRepository;
			_groupRepository = groupReposiory;
		}

		public override Microsoft.WindowsAzure.MobileServices.IMobileServiceTableQuery<ChatMessage> Query
		{
			get
			{
				if (Group == null)
					return null;

                string chatRoomId = GetRoomId();

                // Newest messages come first, limited to this group's room.
                return base.Query.Where(x => x.ChatRoomId == chatRoomId).OrderByDescending(x => x.MessageDate);
			}
		}
        protected override string GetRoomId()
        {
            return Group?.Id;
        }
        public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            var chatMessage = args as ChatMessage;
            // A message for this group only forces a refresh while this screen is on top. Every
            // other case falls through to the base handler.
            if (chatMessage?.GroupId != null && notificationType == ViewModelNotificationType.PopIfTop && Navigation.CurrentViewModel == this)
            {
                if(chatMessage.GroupId == Group?.Id)
                {
                    await RefreshAsync(true, false);
                    return;
                }
            }

            base.OnNavigationServiceNotification(sender, notificationType, args);
        }
        public async override void OnClosing()
        {
            base.OnClosing();

            await UpdateLastChatCheck();
        }

        public async Task UpdateLastChatCheck()
        {
            if (CurrentUser != null && Group != null) 
            {
                var currentUserInvitation = await _groupInvitationRepository.LoadInvitationForUser(CurrentUser.Id, Group.Id, false);

                if (currentUserInvitation != null)
                {
                    // The extra minute lets a message dated up to one minute after this device's
                    // clock still pass the LastChatCheck >= MessageDate test that builds the "Seen
                    // by" text.
                    currentUserInvitation.LastChatCheck = DateTimeOffset.UtcNow.AddMinutes(1);

                    try
                    {
                        // The local store is updated before the other screens are told to refresh,
                        // and only then pushed. If the push throws, the local change stays and the
                        // error is reported.
                        await _groupInvitationRepository.UpdateAsync(currentUserInvitation, false);

                        Navigation.NotifyViewModel<GroupDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh, null);
                        Navigation.NotifyViewModel<MyGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh, null);

                        await _groupInvitationRepository.PushAsync();
                    }
                    catch (Exception e)
                    {
                        // The invitation is serialised into the report so the failing record can
                        // be seen.
                        var jsonObject = JObject.FromObject(currentUserInvitation);

                        Insights.ReportException(e, new Dictionary<string, string>
                        {
                            { "invitation", jsonObject.ToString() },
                        });
                    }
                }
            }
        }

        public override async Task GetLocalDataAsync(CancellationToken cancellationToken = default(CancellationToken), System.Linq.Expressions.Expression<Func<ChatMessage, DateTimeOffset>> orderByExpression = null)
        {
            await base.GetLocalDataAsync(cancellationToken, orderByExpression);
            // Group must be set here. Until this runs, _groupInvitations is null and no "Seen by"
            // line is built.
            _groupInvitations = await _groupInvitationRepository.LoadInvitationsForGroupAsync(Group.Id, false);
        }

        public async override Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            await base.ProcessDataAsync(cancellationToken);

            if (Items != null && Items.Any())
            {
                // Ascending by date and taking the last item gives the newest message. Undated
                // messages sort first, so any dated message wins over them.
                var lastMessage = Items.OrderBy(x => x.MessageDate).LastOrDefault();

                // Only the current user's own newest message gets a "Seen by" line. Their own
                // invitation is excluded, and a message without a date never counts as seen.
                if (lastMessage.FromUserId == CurrentUser.Id && _groupInvitations != null && _groupInvitations.Any(x => lastMessage.MessageDate.HasValue && x.LastChatCheck >= lastMessage.MessageDate.Value && x.ToId != CurrentUser.Id))
                {
                    // Names are joined with a bare comma, so two readers give "Seen by Ann,Ben".
                    var names = string.Join(",", _groupInvitations.Where(x => lastMessage.MessageDate.HasValue && x.LastChatCheck >= lastMessage.MessageDate.Value && x.ToId != CurrentUser.Id).Select(t => t.ToProfile.FirstName));

                    LastMessageDescription = "Seen by " + names;
                }
            }
        }

        protected override async Task ItemTappedAsync(ChatMessage item)
        {
            // A sender with no invitation in this group is treated as a guest from another group.
            // Only members reach the base tap handling.
            if (!Group.Invitations.Any(x => x.ToId == item.FromUserId))
            {
                // Only the first group found for that party date is used.
                var groups = await _groupRepository.GetGroupsWhereUserIsPart(Group.PartyDate, item.FromUserId);
                var guestGroup = groups.FirstOrDefault();

                if (guestGroup != null)
                {
                    // The warning is shown only when the guest group accepted an offer from a
                    // promoter other than this group's admin.
                    if (guestGroup.GroupStatus == Enum.GroupStatus.Accepted && guestGroup.PromoterId != Group.AdminId)
                    {
                        await Dialogs.AlertAsync(QuaveroRes.GroupAlreadyAcceptAnotherOffer, null, null);
                    }
                    else
                    {
                        var medias = new List<IList<Media>>();

                        foreach (var invitation in guestGroup.Invitations)
                        {
                            var list = ProfileMediaHelper.GetProfileMedias(invitation.ToProfile);

                            // A member without photos gets one entry built from their profile
                            // image, so every member still has a page in the gallery.
                            if (!list.Any())
                                list.Add(new Media
                                {
                                    ThumbnailUrl = (string)new ProfileImageConverter().Convert(invitation.ToProfile, null, null, null),
                                    Url = (string)new ProfileImageConverter().Convert(invitation.ToProfile, null, null, null),
                                    UserProfileId = invitation.ToProfileId,
                                    UserProfile = invitation.ToProfile
                                });

                            // Media are sorted by Url descending. Being the guest group's admin
                            // only breaks ties between equal Urls.
                            medias.Add(list.OrderByDescending(x => x.Url).ThenByDescending(arg => arg.UserProfileId == guestGroup.AdminId).ToList());
                        }

                        await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions()
                        {
                            Group = guestGroup,
                            Medias = medias,
                            SelectedPosition = 0,
                            ShowHint = false
                        });
                    }
                }

                // Taps on guests never reach the base handler, even when no group is found.
                return;
            }

            await base.ItemTappedAsync(item);
        }
    }
}
