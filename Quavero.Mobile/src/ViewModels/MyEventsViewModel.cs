using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quavero.DTO.Extensions;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The promoter's events tab: one row per group his offers in his upcoming events went to,
    /// under the date of the party. A row is confirmed once the group has accepted the offer.
    /// </summary>
    public class MyEventsViewModel : ListViewModel<Event>
    {
        private readonly IEventRepository _eventRepository;
        private readonly IOfferRepository _offerRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IClubRepository _clubRepository;
        private readonly IChatMessageRepository _chatMessageRepository;
        private readonly IDateTimeResolver _dateTimeResolver;
        private ObservableCollection<GroupedCollection<EventItemViewModel, string>> _groupedEventItems;

        public MyEventsViewModel(IEventRepository eventRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IOfferRepository offerRepository,
            IGroupRepository groupRepository, IClubRepository clubRepository, IChatMessageRepository chatMessageRepository,
            IDateTimeResolver dateTimeResolver) : base(eventRepository, app, dialogsService, navigationService, insightsService)
        {
            _eventRepository = eventRepository;
            _offerRepository = offerRepository;
            _groupRepository = groupRepository;
            _clubRepository = clubRepository;
            _chatMessageRepository = chatMessageRepository;
            _dateTimeResolver = dateTimeResolver;

            Title = QuaveroRes.MyEventsTabTitle;
            Icon = "events.png";
            GroupedEventItems = new ObservableCollection<GroupedCollection<EventItemViewModel, string>>();
        }

        public ObservableCollection<GroupedCollection<EventItemViewModel, string>> GroupedEventItems
        {
            get { return _groupedEventItems; }
            set
            {
                if (Equals(_groupedEventItems, value))
                    return;

                _groupedEventItems = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting a row opens its group. Reading is always null, as the existing comment says.
        /// </summary>
        public EventItemViewModel SelectedEventItem
        {
            // Always null, so tapping the same row again opens it again.
            get { return null; }
            set
            {
                if (value?.Offer?.Group == null)
                    return;

                // Not awaited. Raising the change afterwards makes the view re-read null and clear
                // its selection.
                Navigation.NavigateToAsync<EventGroupDetailsViewModel>(value.Offer.Group);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keyed by user, so one promoter's cached events are not served to another.
        /// </summary>
        protected override string QueryId => $"Events-{CurrentUser.Id}";

        public override IMobileServiceTableQuery<Event> Query
        {
            get
            {
                // Events starting before this cutoff drop out of the tab.
                var cutoffTime = _dateTimeResolver.GetToday(-4);
                var userId = CurrentUser?.Id;
                return base.Query.Where(evnt => evnt.AdminId == userId && evnt.StartDate >= cutoffTime);
            }
        }

        protected override Task ItemTappedAsync(Event item)
        {
            // Tapping an event does nothing; rows open through SelectedEventItem.
            return Task.FromResult(0);
        }

        /// <summary>
        /// The offers of the events come with them, and the promoter's offers to future groups are
        /// pulled too, so the rows show whether each group has accepted.
        /// </summary>
        protected override async Task CacheRemoteItems()
        {
            // The events are cached first and their children after, and only then the future
            // offers the rows read from.
            await base.CacheRemoteItems();
            if (RemoteItems != null)
                await _eventRepository.CacheChildrenItems(RemoteItems);
            await _offerRepository.GetAllFutureOffer(CurrentUser.Id, true);
        }

        public override async Task ProcessDataAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var items = new System.Collections.Generic.List<EventItemViewModel>();

            // When Items is null the list ends up empty, which clears the sections and sets
            // HasItems to false.
            foreach (var evnt in Items?.ToList() ?? new System.Collections.Generic.List<Event>())
            {
                var eventId = evnt.Id;
                var offers = await _offerRepository.GetAll(x => x.EventId == eventId && !x.Deleted, false);
                foreach (var offer in offers)
                {
                    // Offers whose group is missing or deleted never show.
                    offer.Group = await _groupRepository.Get(offer.GroupId);
                    if (offer.Group == null || offer.Group.Deleted)
                        continue;

                    // The club comes from the offer, then from the event's location, and only then
                    // from the repository.
                    offer.Club = offer.Club ?? evnt.Location ?? await _clubRepository.Get(offer.ClubId);
                    items.Add(await CreateEventItem(offer));
                }
            }

            // Sorted before grouping: GroupBy keeps first-appearance order, so sections and rows
            // run by party date. The label uses the UTC date.
            GroupedEventItems = items.OrderBy(x => x.PartyDate)
                .GroupBy(x => x.PartyDate.GetUtcDate().ToString("dddd d MMMM"))
                .Select(x => new GroupedCollection<EventItemViewModel, string>(x.Key, x))
                .ToObservableCollection();
            HasItems = items.Any();
        }

        private async Task<EventItemViewModel> CreateEventItem(Offer offer)
        {
            var group = offer.Group;
            // Up to three of the host's latest messages. Missing lines stay null.
            var lastMessages = await _chatMessageRepository.GetLastHostChatMessages(offer.Id, 3);
            var imageConverter = new ProfileImageConverter();

            return new EventItemViewModel(App, Dialogs, Navigation, Insights)
            {
                Offer = offer,
                PartyDate = group.PartyDate,
                ClubName = offer.Club?.Name,
                AdminFirstName = group.Admin?.Profile?.FirstName,
                BoysCount = group.CountBoysOrGirls(Gender.Male),
                GirlsCount = group.CountBoysOrGirls(Gender.Female),
                OfferTypeText = offer.IsTableBooking ? QuaveroRes.TableBooking : QuaveroRes.GuestList,
                LastChatLine1 = lastMessages.ElementAtOrDefault(0)?.DisplayMessage,
                LastChatLine2 = lastMessages.ElementAtOrDefault(1)?.DisplayMessage,
                LastChatLine3 = lastMessages.ElementAtOrDefault(2)?.DisplayMessage,
                IsConfirmed = offer.IsAccepted,
                LastUpdatedAt = offer.UpdatedAt,
                InvitationsMedias = (group.Invitations ?? new ObservableCollection<GroupInvitation>())
                    .Where(x => !x.Deleted && x.ToProfile != null && x.Status != GroupInvitationStatus.DeclinedByInvitedProfile)
                    .Select(x => new Media
                    {
                        ThumbnailUrl = (string)imageConverter.Convert(x.ToProfile, null, null, null),
                        Url = (string)imageConverter.Convert(x.ToProfile, null, null, null),
                        UserProfileId = x.ToProfileId,
                        UserProfile = x.ToProfile
                    })
                    .OrderByDescending(y => y.UserProfileId == group.AdminId)
                    .ToObservableCollection()
            };
        }
    }
}
