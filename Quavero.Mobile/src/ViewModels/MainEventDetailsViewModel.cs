using System.Runtime.CompilerServices;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Tab host for the event details and groups tabs. The groups tab reads Event from here when it
    /// appears.
    /// </summary>
    public class MainEventDetailsViewModel : TabbedViewModel<EventDetailsViewModel, EventGroupsViewModel>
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

        public MainEventDetailsViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        public override void Init(object args)
        {
            base.Init(args);

            // Event is null when args is not an Event, and the groups tab then receives null.
            Event = args as Event;
        }
    }
}
