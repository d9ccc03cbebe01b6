using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Groups tab of the event screen. It reads its event from the parent tab host, not from Init
    /// args.
    /// </summary>
    public class EventGroupsViewModel : ViewModel
    {
        private Event _event;

        public Event Event
        {
            get => _event;
            set
            {
                if (Equals(_event, value)) return;
                _event = value;
                OnPropertyChanged();
            }
        }

        public EventGroupsViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        /// <summary>
        /// Re-read on every appearance to pick up the parent's current Event. Under any other
        /// parent, Event keeps its previous value.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            var vm = ParentViewModel as MainEventDetailsViewModel;
            if (vm != null)
                Event = vm.Event;
        }
    }
}
