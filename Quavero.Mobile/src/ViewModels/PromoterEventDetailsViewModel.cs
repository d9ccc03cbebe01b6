using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The promoter's own event: its club night and the groups that accepted his offers in it,
    /// under guest list or table booking.
    /// </summary>
    public class PromoterEventDetailsViewModel : DetailsViewModel<Event>
    {
        private readonly IOfferRepository _offerRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IClubRepository _clubRepository;
        private ObservableCollection<GroupedCollection<Group, string>> _groupedItems;

        public PromoterEventDetailsViewModel(IEventRepository eventRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IOfferRepository offerRepository,
            IGroupRepository groupRepository, IClubRepository clubRepository)
            : base(eventRepository, app, dialogsService, navigationService, insightsService)
        {
            _offerRepository = offerRepository;
            _groupRepository = groupRepository;
            _clubRepository = clubRepository;
            GroupedItems = new ObservableCollection<GroupedCollection<Group, string>>();
        }

        public ObservableCollection<GroupedCollection<Group, string>> GroupedItems
        {
            get { return _groupedItems; }
            set
            {
                if (Equals(_groupedItems, value))
                    return;

                _groupedItems = value;
                OnPropertyChanged();
                // NoPartyGroups derives from GroupedItems, so it must be raised with it.
                OnPropertyChanged(nameof(NoPartyGroups));
            }
        }

        public bool NoPartyGroups => GroupedItems == null || !GroupedItems.Any();

        /// <summary>
        /// The event's own picture, otherwise its club's.
        /// </summary>
        public string MainPicture => Model?.MainPicture ?? Model?.Location?.MainPicture;

        public Group SelectedGroup
        {
            // Always null, so the same group can be opened again.
            get { return null; }
            set
            {
                if (value == null)
                    return;

                // Not awaited. Raising the change resets the selection to null.
                Navigation.NavigateToAsync<EventGroupDetailsViewModel>(value);
                OnPropertyChanged();
            }
        }

        public ICommand ShowClub => new RelayCommandAsync(async () =>
        {
            if (Model?.Location != null)
                await Navigation.NavigateToAsync<ClubDetailsViewModel>(Model.Location);
        }, this);

        public override async Task ProcessDataAsync()
        {
            if (Model == null)
                return;

            // Loaded only when missing and an id exists. ShowClub and MainPicture depend on it.
            if (Model.Location == null && Model.LocationId != null)
                Model.Location = await _clubRepository.Get(Model.LocationId);

            var eventId = Model.Id;
            // Only accepted, non-deleted offers. Offers whose group is missing or deleted are
            // skipped below.
            var offers = await _offerRepository.GetAll(x => x.EventId == eventId && x.IsAccepted && !x.Deleted, false);
            var groups = new List<KeyValuePair<Offer, Group>>();
            foreach (var offer in offers)
            {
                var group = await _groupRepository.Get(offer.GroupId);
                if (group != null && !group.Deleted)
                    groups.Add(new KeyValuePair<Offer, Group>(offer, group));
            }

            // Ordered by group creation before grouping, so each section, table booking or guest
            // list, lists its oldest group first.
            GroupedItems = groups.OrderBy(x => x.Value.CreatedAt)
                .GroupBy(x => x.Key.IsTableBooking ? QuaveroRes.TableBooking : QuaveroRes.GuestList)
                .Select(x => new GroupedCollection<Group, string>(x.Key, x.Select(y => y.Value)))
                .ToObservableCollection();

            // Location may have been filled in on the same Model instance, so bindings are told to
            // re-read it.
            OnPropertyChanged(nameof(Model));
            OnPropertyChanged(nameof(MainPicture));
            await base.ProcessDataAsync();
        }
    }
}
